/*
 * Groups small helpers: a MonoBehaviour shortcut to Timer.Register, a dispatcher that lets any
 * thread queue work for Unity's main thread, and list, enum and time-string conversions. The
 * dispatcher's queue is static and locked, filled from any thread and drained by Update each
 * frame.
 */
using DG.Tweening.Core.Easing;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class TimerExtensions
{
	public static void AttachTimer(this MonoBehaviour behaviour, float duration, Action onComplete, Action<float> onUpdate = null, bool isLooped = false, bool useRealTime = false)
	{
		Timer.Register(duration: duration, onComplete: onComplete, onUpdate: onUpdate, isLooped: isLooped, useRealTime: useRealTime, autoDestroyOwner: behaviour);
	}
}

//---------------------------------------------------------------------------------
//---------------------------------------------------------------------------------
public class UnityMainThreadDispatcher : BaseMonoSingleton<UnityMainThreadDispatcher>
{
	private static readonly Queue<Action> _executionQueue = new Queue<Action>();
	private static UnityMainThreadDispatcher _instance = null;

	public UnityMainThreadDispatcher()
	{
	}

	protected override void onAwake()
	{
		_instance = this;
	}

	public static void EnqueueAction(Action action)
	{
		lock (_executionQueue)
		{
			_executionQueue.Enqueue(action);
		}
	}

	public void Update()
	{
		lock (_executionQueue)
		{
			// C# locks are re-entrant, so an action that enqueues more work on this thread adds to
			// this same queue and runs in the same drain.
			while (_executionQueue.Count > 0)
			{
				_executionQueue.Dequeue().Invoke();
			}
		}
	}

	/// <summary>
	/// Locks the queue and adds the IEnumerator to the queue
	/// </summary>
	/// <param name="action">IEnumerator function that will be executed from the main thread.</param>
	public void Enqueue(IEnumerator action)
	{
		lock (_executionQueue)
		{
			_executionQueue.Enqueue(() =>
			{
				StartCoroutine(action);
			});
		}
	}

	/// <summary>
	/// Locks the queue and adds the Action to the queue
	/// </summary>
	/// <param name="action">function that will be executed from the main thread.</param>
	public void Enqueue(Action action)
	{
		// The action is the coroutine's first step, so it runs synchronously when the drain in
		// Update starts the coroutine.
		Enqueue(ActionWrapper(action));
	}


	IEnumerator ActionWrapper(Action a)
	{
		a();
		yield return null;
	}


	public static bool Exists()
	{
		return _instance != null;
	}
}
//---------------------------------------------------------------------------------
//---------------------------------------------------------------------------------

public static class UtilExtension
{
	public static string Join<T>(this List<T> list, string split)
	{
		StringBuilder content = new StringBuilder();
		var index = 0;
		foreach (var item in list)
		{
			// The cast result is compared with Unity's null check, so a destroyed object goes to
			// the else branch and is appended through ToString rather than by name.
			if (item as UnityEngine.Object != null)
			{
				string value = (item as UnityEngine.Object).name;
				content.Append(value);
				// Separators go between items only: [1, 2, 3] with "," gives "1,2,3".
				if (index < list.Count - 1)
				{
					content.Append(split);
				}

			}
			else
			{
				content.Append(item);
				if (index < list.Count - 1)
				{
					content.Append(split);
				}

			}
			index++;

		}
		return content.ToString();
	}


	public static T ToEnum<T>(this string str)
	{
		try
		{
			// Any failure, including a null string, an unknown name or a non-enum T, returns
			// default(T).
			return (T)Enum.Parse(typeof(T), str);
		}
		catch (Exception)
		{
			return default(T);
		}
	}

	public static DateTime ConfigStringToDateTime(this string timeStr)
	{
		DateTime dateTime = DateTime.Today;
		// Splits on ':' or full-width '：' and drops empty parts, so "08:30:00" gives today at
		// 08:30:00. Fewer than three parts throws IndexOutOfRangeException, and a non-numeric part
		// throws from Convert.ToInt32.
		string[] tmpArray = timeStr.Split(new char[] { ':', '：' }, StringSplitOptions.RemoveEmptyEntries);
		int hour = System.Convert.ToInt32(tmpArray[0]);
		int minute = System.Convert.ToInt32(tmpArray[1]);
		int sec = System.Convert.ToInt32(tmpArray[2]);
		dateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, hour, minute, sec);
		return dateTime;
	}
}
