// Stand-in for NGUI's UILabel: a widget showing a text (serialized, so a cloned prefab keeps it);
// the Host prints the text of every active label.
using UnityEngine;

public class UILabel : UIWidget {
	[SerializeField]
	string _text = "";
	[SerializeField]
	Color _effectColor = Color.black;

	public string text {
		get { return _text; }
		set { _text = value ?? ""; }
	}

	public Color effectColor {
		get { return _effectColor; }
		set { _effectColor = value; }
	}
}
