// Stand-in for NGUI's EventDelegate: a callback kept in a list (UITweener.onFinished,
// UIToggle.onChange) and executed when that event happens.
using System.Collections.Generic;

public class EventDelegate {
	public delegate void Callback();

	readonly Callback _callback;

	public EventDelegate(Callback call) {
		_callback = call;
	}

	/// <summary>Calls the callback; false when there is none.</summary>
	public bool Execute() {
		if (_callback == null) {
			return false;
		}
		_callback();
		return true;
	}

	/// <summary>Executes every delegate of the list, in order.</summary>
	public static void Execute(List<EventDelegate> list) {
		if (list == null) {
			return;
		}
		foreach (EventDelegate d in list.ToArray()) {
			if (d != null) {
				d.Execute();
			}
		}
	}
}
