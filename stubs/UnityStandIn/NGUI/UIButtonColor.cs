// Stand-in for NGUI's UIButtonColor: the colours a button shows at rest and under the pointer
// (kept as data: nothing is drawn).
using UnityEngine;

public class UIButtonColor : UIWidgetContainer {
	public Color hover = Color.white;

	[SerializeField]
	Color _defaultColor = Color.white;

	public Color defaultColor {
		get { return _defaultColor; }
		set { _defaultColor = value; }
	}
}
