/*
 * Serializable UnityEvent types for inspector wiring, plus an extension that forwards one event to
 * another.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class SignalVoid: UnityEvent {
}

[System.Serializable]
public class SignalInt: UnityEvent<int> {
}

public static class ExtendUnityEvent
{
	public static void AddListener(this UnityEvent ev, UnityEvent other)
	{
		ev.AddListener(() => {
			other.Invoke();
		});
	}
}
