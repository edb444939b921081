/*
 * A lazily created object that survives scene loads and gives plain classes what a MonoBehaviour
 * has: coroutines, waiting, the next frame. It fires signalEachSecond once a second of real time
 * and signalOnPause / signalOnResume when the application is paused or resumed.
 */
using System.Collections;
using UnityEngine;

public class EachSecond : MonoBehaviour
{
	public SignalVoid signalEachSecond = new SignalVoid();
	public SignalVoid signalOnPause = new SignalVoid();
	public SignalVoid signalOnResume = new SignalVoid();

	float _next_second = 0f;

	void Update()
	{
		if (Time.realtimeSinceStartup >= _next_second)
		{
			_next_second = Time.realtimeSinceStartup + 1f;
			signalEachSecond.Invoke();
		}
	}

	void OnApplicationPause(bool paused)
	{
		if (paused)
		{
			signalOnPause.Invoke();
		}
		else
		{
			signalOnResume.Invoke();
		}
	}

	public static Coroutine startCoroutine(IEnumerator routine)
	{
		return Instance.StartCoroutine(routine);
	}

	public static void waitSeconds(float seconds, CallbackVoid callback)
	{
		startCoroutine(waitRoutine(seconds, callback));
	}

	public static void onNextFrame(CallbackVoid callback)
	{
		startCoroutine(waitRoutine(0f, callback));
	}

	/// <summary>
	/// There is no splash screen to wait for, so the callback runs on the next frame.
	/// </summary>
	public static void onSplashScreenGone(CallbackVoid callback)
	{
		onNextFrame(callback);
	}

	static IEnumerator waitRoutine(float seconds, CallbackVoid callback)
	{
		if (seconds > 0f)
		{
			yield return new WaitForSeconds(seconds);
		}
		else
		{
			yield return null;
		}
		callback();
	}

	static EachSecond _instance = null;
	public static EachSecond Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("[EachSecond]");
				_instance = go.AddComponent<EachSecond>();
				GameObject.DontDestroyOnLoad(go);
			}
			return _instance;
		}
	}
}
