// Stand-in for NGUI's UIButton: whether the button takes clicks (isEnabled: false when switched
// off or when the component is disabled; the Host shows it and should not click a disabled
// button) and the sprite it shows at rest. Both are serialized so a cloned prefab keeps them.
using UnityEngine;

public class UIButton : UIButtonColor {
	[SerializeField]
	bool _isEnabled = true;
	[SerializeField]
	Sprite _normalSprite2D;

	public bool isEnabled {
		get { return _isEnabled && enabled; }
		set { _isEnabled = value; }
	}

	public Sprite normalSprite2D {
		get { return _normalSprite2D; }
		set { _normalSprite2D = value; }
	}
}
