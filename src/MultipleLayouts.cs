/*
 * Shows one widget out of a serialized list by using the layout value, usually an enum, as the
 * list index. Setting layout calls updateLayout, which converts the value to an int and activates
 * the matching widget; every other non-null widget goes to hideFn when one is set, or is
 * deactivated.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[System.Serializable]
public class MultipleLayouts<Type> 
{
	public delegate void HideFunction(GameObject obj);
	
	[SerializeField] 
	Type _mode;
	
	[SerializeField]
	List<UIWidget> _layouts = new List<UIWidget>();
	
	public HideFunction hideFn;
	
	public Type layout {
		get {
			return _mode;
		}
		set {
			_mode = value;
			updateLayout();
		}
	}
	
	void makeLayoutActive(UIWidget active) {
		foreach (UIWidget widget in _layouts) {
			if (widget != null) {
				if (ReferenceEquals(widget, active)) {
					widget.gameObject.SetActive(true);
				} else {
					if (hideFn != null) {
						hideFn(widget.gameObject);
					} else {
						widget.gameObject.SetActive(false);
					}
				}
			} 
		} 
	}
	
	public void updateLayout() {
		
		// Convert.ToInt32 turns an enum into its number; an index outside the list leaves active
		// null, which hides every widget.
		int ix = System.Convert.ToInt32(_mode);
		UIWidget active = null;
		if (_layouts != null && ix >= 0 && ix < _layouts.Count) {
			active = _layouts[ix];
		}
		makeLayoutActive(active);
		
	}
	
}
