// Stand-in for NGUI's UIToggle: an on/off value (serialized) whose change executes the onChange
// EventDelegates. A click (the OnClick message) flips it, as in NGUI; the Host, which sends that
// message, then calls the public onChange() methods of the object when the value changed.
using System.Collections.Generic;
using UnityEngine;

public class UIToggle : UIWidgetContainer {
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField]
	bool _value;

	public bool value {
		get { return _value; }
		set {
			if (_value == value) {
				return;
			}
			_value = value;
			EventDelegate.Execute(onChange);
		}
	}

	void OnClick() {
		if (enabled) {
			value = !value;
		}
	}
}
