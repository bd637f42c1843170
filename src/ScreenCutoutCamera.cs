/*
 * At Start, sets the attached camera's normalized viewport to cutoutSize on the cutout screen and
 * to normalSize otherwise; it is not recomputed after that.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Camera))]
public class ScreenCutoutCamera : MonoBehaviour
{
    Camera _camera;

    [SerializeField]
    private Vector4 cutoutSize = new Vector4(0f, 0.02f, 1f, 0.96f);

    [SerializeField]
    private Vector4 normalSize = new Vector4(0f, 0f, 1f, 1f);

    void InitCamera ()
    {
        if (_camera == null)
        {
            _camera = GetComponent<Camera>();
        }
    }

    void Start()
    {
        RefreshViewRect();
    }

    public Vector4 GetViewrectSize()
    {
        return ScreenCutout.IsCutoutScreen() ? cutoutSize : normalSize;
    }

    void RefreshViewRect()
    {
        Vector4 size = GetViewrectSize();

        InitCamera();

        // The components map to x, y, width and height, so the default cutoutSize leaves a 2% band
        // at both the bottom and the top.
        _camera.rect = new Rect(size.x, size.y, size.z, size.w);
    }
}
