using System.Collections;
using UnityEngine;

/// <summary>
/// 新手引导的手指: 沿路径反复移动, 直到停止.
/// </summary>
public class GuideHand : MonoBehaviour
{
    private bool running;

    public bool IsAnimRunning()
    {
        return running;
    }

    /// <summary>
    /// Moves along the points, each step taking moveTime seconds, waits waitTime seconds and
    /// starts again from the first point.
    /// </summary>
    public void StartMoveAnimCoroutine(Vector3[] points, float moveTime, float waitTime)
    {
        gameObject.SetActive(true);
        running = true;
        StartCoroutine(MoveAnim(points, moveTime, waitTime));
    }

    private IEnumerator MoveAnim(Vector3[] points, float moveTime, float waitTime)
    {
        while (true)
        {
            transform.position = points[0];
            for (int i = 1; i < points.Length; i++)
            {
                for (float t = 0; t < moveTime; t += Time.deltaTime)
                {
                    transform.position = Vector3.Lerp(points[i - 1], points[i], t / moveTime);
                    yield return null;
                }
                transform.position = points[i];
            }
            yield return new WaitForSeconds(waitTime);
        }
    }

    public void StopGuideAnim()
    {
        StopAllCoroutines();
        running = false;
        gameObject.SetActive(false);
    }
}
