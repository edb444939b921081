// Stand-in for NGUI's UIProgressBar: a fill amount from 0 to 1 (serialized; nothing is drawn).
using UnityEngine;

public class UIProgressBar : UIWidgetContainer {
	[SerializeField]
	float _value = 1f;

	public float value {
		get { return _value; }
		set { _value = Mathf.Clamp01(value); }
	}
}
