/*
 * Sets mIsQuit when Unity reports that the application is quitting, for subclasses to read.
 */
using UnityEngine;

public class ApplicationListener : MonoBehaviour, iApplicationListener
{
    protected bool mIsQuit;

    /// <summary>
    /// 强杀应用前会触发此方法
    /// </summary>
    public void OnApplicationQuit()
    {
        mIsQuit = true;
    }
}
