// Stand-in for NGUI's UITweener: the base of tweens. It runs once over `duration` seconds of game
// time (Update, Time.deltaTime), starting from the beginning at Start, then disables itself and
// executes its onFinished EventDelegates once.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour {
	public float duration = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	float _factor;
	bool _finished;

	/// <summary>Applies the tween at this point, 0 (start) to 1 (end).</summary>
	protected abstract void OnUpdate(float factor);

	void Start() {
		OnUpdate(0f);
	}

	void Update() {
		if (_finished) {
			return;
		}
		_factor += duration > 0f ? Time.deltaTime / duration : 1f;
		if (_factor < 1f) {
			OnUpdate(_factor);
			return;
		}
		_factor = 1f;
		_finished = true;
		OnUpdate(1f);
		enabled = false;
		EventDelegate.Execute(onFinished);
	}
}
