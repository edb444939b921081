// Stand-in for NGUI's UIToggle: an on/off value (serialized) whose change executes the onChange
// EventDelegates. The Host, which also calls the public onChange() methods of the toggle's object,
// reads and flips `value`.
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
}
