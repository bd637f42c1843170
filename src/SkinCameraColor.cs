/*
 * Sets the camera's background color from a day or night table keyed by colorKey, refreshing on
 * enable and on every skin change SkinManager announces between Awake and OnDestroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Camera))]
public class SkinCameraColor : MonoBehaviour
{
	public static Dictionary<string, Color> normalColors = new Dictionary<string, Color>();
	public static Dictionary<string, Color> nightColors = new Dictionary<string, Color>();

	private Camera mCamera;
	public string colorKey;
	static SkinCameraColor()
	{
		normalColors = new Dictionary<string, Color>()
		{
			{"BIG_BG", ColorUtil.HexToColor("F6F6F6FF")},
		};

		nightColors = new Dictionary<string, Color>()
		{
			{"BIG_BG", ColorUtil.HexToColor("26304bff")},
		};
	}
	public Camera MCamera
	{
		get
		{
			// Unity's object truthiness makes this fetch the Camera again if the cached one is
			// missing or destroyed.
			if (!mCamera) { mCamera = GetComponent<Camera>(); }
			return mCamera;
		}
	}

	void Awake()
	{
		SkinManager.RegisterEvent(Instance_onSkinChangedEvent);
	}

	void OnDestroy()
	{
		SkinManager.UnRegisterEvent(Instance_onSkinChangedEvent);
	}

	void OnEnable()
	{
		UpdateColor();
	}

	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{

	}

	void UpdateColor()
	{
		bool isNightColor = SkinManager.isNightMode();
		if (!isNightColor)
		{

			// colorKey must exist in both tables; only BIG_BG is defined here, and any other key
			// throws KeyNotFoundException.
			MCamera.backgroundColor = normalColors[colorKey];
		}
		else
		{
			MCamera.backgroundColor = nightColors[colorKey];
		}
	}

	void Instance_onSkinChangedEvent()
	{
		UpdateColor();
	}
}
