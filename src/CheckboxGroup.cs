/*
 * Makes a list of ButtonCheckbox act as radio buttons. Awake gives each box its list index as id
 * and listens to its clicks. Setting checkedButton unchecks the previous box and checks the new
 * one. Every click, including one on the box already checked, raises signalOnChanged.
 */
using UnityEngine;
using System.Collections.Generic;
using Signals;

public class CheckboxGroup : MonoBehaviour
{
	public List<ButtonCheckbox>		checkboxes;	
	/// <summary>
	/// -1 means nothing has been selected yet.
	/// </summary>
	int								_selected = -1;

	public SignalVoid				signalOnChanged = new SignalVoid();

	public int checkedButton {
		get { return _selected; }
		// Setting the current value again does nothing. Any other value must be a valid index into
		// checkboxes.
		set {
			if (_selected != value)
			{
				if (_selected >= 0)
				{
					checkboxes[_selected].isChecked = false;
				}

				checkboxes[value].isChecked = true;
				_selected = value;
			}
		}
	}

	void onClick(int id) {
		checkedButton = id;
		signalOnChanged.Invoke();
	}

	void Awake() {
		for (int i = 0; i < checkboxes.Count; ++i)
		{
			checkboxes[i].idInGroup = i;
			if (i != _selected)
			{
				checkboxes[i].isChecked = false;
			}
			checkboxes[i].signalOnClick.AddListener(onClick);
		}

		// _selected starts at -1, so the first box is checked. If it were already 0, the setter
		// would do nothing. The list must hold at least one box.
		if (_selected <= 0)
		{
			checkedButton = 0;
		}
	}
}
