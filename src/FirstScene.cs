using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FirstScene : MonoBehaviour
{

	public FirstScene() { }
	private void Awake()
	{
		//超高帧率会导致鼠标滚动跳动太大
		Application.targetFrameRate = 30;
	}
	// Start is called before the first frame update
	IEnumerator Start()
	{
		//初始化场景跳转
		PelvavikSceneManager.Instance.Initialize();

		AsyncOperation operation = SceneManager.LoadSceneAsync("Loading");
		// While activation is disallowed, Unity holds the load at progress 0.9 and does not switch
		// scenes.
		operation.allowSceneActivation = false;
		if (operation.progress < 0.9f)//0.9表示已经完全将场景加载进来了
		{
			yield return null;
		}
		operation.allowSceneActivation = true;
	}
}
