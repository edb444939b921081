/*
 * Shows the sprite that matches a Category on a UI2DSprite, choosing it from categorySprite by
 * enum value. The sprite is updated in Start and whenever category is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class CategorySprite : MonoBehaviour {
	public UI2DSprite _texture;
	
	[SerializeField]
	Category _category = Category.Sport;

	/// <summary>
	/// Must be ordered by Category value and hold an entry for every category used.
	/// </summary>
	public List<Sprite> categorySprite = new List<Sprite>();

	public Category category {
		get { return _category; }
		set {
			_category = value;
			updateTexture();
		}
	}

	public void Start() {
		updateTexture();
	}

	private Sprite getSpriteForCategory() {
		return categorySprite[(int)_category];
	}

	private void updateTexture() {
		// With no sprite assigned, it uses the first UI2DSprite found on this object or its
		// parents. If none is found, nothing changes.
		if (!_texture) { _texture = gameObject.GetComponentInParent<UI2DSprite>(); }

		if (_texture) {
			Sprite sprite = getSpriteForCategory();
			_texture.sprite2D = sprite;
		}
	}
}
