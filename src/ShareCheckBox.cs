/*
 * Keeps a Facebook share checkbox in step with ShareManager. The checkbox shows the manager's
 * state, and a user change flips that state and reads it back.
 */
using UnityEngine;
using Signals;
using Assets.EldeZo;

public class ShareCheckBox : MonoBehaviour {
	public CheckBox	checkbox;
	/// <summary>
	/// The last value read from ShareManager. It is used to tell the user's clicks apart from
	/// notices raised by setValue.
	/// </summary>
	bool			checkbox_value;

	void Start() {
		checkbox.checkBoxLabel.text = "Facebook "+Translation._("Share");
		checkbox.signalCheckBoxClick.AddListener(onClick);
		updateCheckbox();
	}

	void updateCheckbox() {
		checkbox_value = ShareManager.Instance.isActiveCheckBox();
		checkbox.setValue(checkbox_value);
	}

	void onClick() {
		// Notices that arrive while the checkbox already matches the cached value are ignored. A
		// real change toggles ShareManager once, then reads its state again.
		if (checkbox_value != checkbox.isChecked())
		{
			ShareManager.Instance.changeCheckBox();
			updateCheckbox();
		}
	}
}
