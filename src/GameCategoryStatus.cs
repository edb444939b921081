/*
 * Shows, for each trivia category index, either the obtained or the empty crown sprite, based on
 * the assigned TriviaCategoryCrowns; the sprites are redrawn each time crowns is set.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCategoryStatus : MonoBehaviour
{
	public List<UI2DSprite>			categorySprites;
	public List<Sprite>				spriteObtained;
	public List<Sprite>				spriteEmpty;
	TriviaCategoryCrowns			_crowns;

	public TriviaCategoryCrowns crowns {
		get {
			return _crowns;
		}
		set {
			// Assigning null would fail on the redraw, since hasCrown is called on it.
			_crowns = value;
			updateCrownsVisibility();
		}
	}

	void updateCrownsVisibility() {
		// All three lists must hold at least CATEGORIES entries, in category index order.
		for (int i = 0; i < TriviaCategoryCrowns.CATEGORIES; ++i)
		{
			if (_crowns.hasCrown(i))
			{
				categorySprites[i].sprite2D = spriteObtained[i];
			}
			else
			{
				categorySprites[i].sprite2D = spriteEmpty[i];
			}
		}
	}
}
