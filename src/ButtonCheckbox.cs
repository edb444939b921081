/*
 * A checkbox-style button: setting isChecked shows or hides the check mark and, if a tweenable is
 * set, changes its alpha. A click reports the box's idInGroup through signalOnClick, and
 * CheckboxGroup uses that id to pick the selection.
 */
using UnityEngine;
using Signals;

public class ButtonCheckbox : MonoBehaviour {
	public Transform		checkboxObject;
	public GGButton			button;
	public UTweenable		modifyOpacityOnChecked;
	public float			uncheckedOpacity = 0.8f;

	int 					_idInGroup;
	UIWidget				_widget;
	bool					_is_checked;
	/// <summary>
	/// Records whether isChecked was set before Awake, so Awake does not overwrite that value.
	/// </summary>
	bool					value_given = false;

	public SignalInt		signalOnClick = new SignalInt();

	public UIWidget widget {
		get {
			if (_widget == null)
			{
				_widget = GetComponent<UIWidget>();
			}
			return _widget;
		}
	}

	public int idInGroup {
		set {
			_idInGroup = value;
		}
		get {
			return _idInGroup;
		}
	}

	public bool isChecked {
		get {
			return _is_checked;
		}

		set {
			value_given = true;
			_is_checked = value;
			checkboxObject.gameObject.SetActive(_is_checked);
			if (modifyOpacityOnChecked != null) {
				// Alpha is 1 when checked and uncheckedOpacity (0.8 by default) when unchecked.
				modifyOpacityOnChecked.setAlphaWidget(_is_checked ? 1f : uncheckedOpacity);
			}
		}
	}

	void Awake() {
		button.signalOnClick.AddListener(onClick);

		if (!value_given) {
			isChecked = false;
		}
	}

	void Start() {
		// _widget is only filled if the widget property was read before Start, so anchors are
		// reset only in that case.
		if (_widget != null)
		{
			_widget.ResetAnchors();
		}
	}

	void onClick() {
		signalOnClick.Invoke(_idInGroup);
	}
}
