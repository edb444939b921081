/*
 * One tab of a tab bar: clicking an unchecked tab raises signalOnClick with its tagId, and
 * isChecked swaps the label colour and disables the checked tab's button.
 */
using UnityEngine;

public class RankTab : MonoBehaviour {
	public UnityEngine.Color fontColorNormal;
	public UnityEngine.Color fontColorChecked;
	
	public int tagId;

	
	public GGButton button;
	public UILabel label;
	
	private bool _is_checked = false;
	
	[System.NonSerialized]
	public SignalInt signalOnClick = new SignalInt();
	
	
	void Start() {
		button.signalOnClick.AddListener(onClick);
	}
	
	void onClick()
	{
		// Clicks that arrive while the tab is checked are dropped.
		if (!_is_checked) {
			signalOnClick.Invoke(tagId);
		}
	}
	
	public bool isChecked {
		get {
			return _is_checked;
		}
		set {
			// Unchanged values skip the update, so nothing is applied until the value first
			// changes from false.
			if (_is_checked != value) {
				_is_checked = value;
				
				if (_is_checked) {
					label.color = fontColorChecked;
					button.isEnabled = false;
				} else {
					label.color = fontColorNormal;
					button.isEnabled = true;
				}
			}
		}
	}
}
