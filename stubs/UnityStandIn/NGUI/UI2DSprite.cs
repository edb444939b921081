// Stand-in for NGUI's UIBasicSprite and UI2DSprite: a widget drawing a Unity Sprite (the game's
// art is missing, so the sprite is only kept).
using UnityEngine;

public abstract class UIBasicSprite : UIWidget {
}

public class UI2DSprite : UIBasicSprite {
	[SerializeField]
	Sprite _sprite2D;

	public Sprite sprite2D {
		get { return _sprite2D; }
		set { _sprite2D = value; }
	}
}
