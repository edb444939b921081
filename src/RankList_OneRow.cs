/*
 * Draws one leaderboard entry: setting row picks the background colour, creates flag and photo
 * children, fills place and name, shows a medal for top places and passes level and rank on.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankList_OneRow : MonoBehaviour
{
	public UnityEngine.Color oddBackground;
	public UnityEngine.Color evenBackground;
	public UnityEngine.Color myBackground;
	
	public UI2DSprite background;
	public ChildPrefab prefabFlag;
	public ChildPrefab prefabPhoto;
	
	public bool isOdd;
	
	public CandyLabel labelPlace;
	public CandyLabel labelName;
	public PlayerLevel playerLevel;
	public RankProgress playerRank;
	
	public UI2DSprite medal;
	public List<Sprite> medalImages;
	
	private RankManager.RankRow _row;
	
	public RankManager.RankRow row {
		set {
			_row = value;
			updateWidget();
		}
	}
	
	public int width {
		set {
			background.width = value;
			background.ResetAnchors();
		}
	}
	
	void updateWidget() {
		// The player's own row gets its own colour regardless of isOdd; isOdd is read at this
		// moment, so it must be set before row.
		if (_row.isMe) {
			background.color = myBackground;
		} else {
			if (isOdd) {
				background.color = oddBackground;
			} else {
				background.color = evenBackground;
			}
		}
		
		var flag = prefabFlag.create<PlayerFlag>();
		flag.flag = _row.player.country;
		
		var photo = prefabPhoto.create<WebSprite>();
		photo.spriteUrl = _row.player.photo;
		
		labelPlace.text = _row.place.ToString();
		labelName.text = _row.player.name;
		
		// Places count from 1, so place 1 uses medalImages[0]; a place beyond the list, e.g. 4
		// with three images, hides the medal.
		var medal_ix = _row.place - 1;
		if (medal_ix >= 0 && medal_ix < medalImages.Count) {
			medal.sprite2D = medalImages[medal_ix];
		} else {
			medal.gameObject.SetActive(false);
		}
		
		playerLevel.level = _row.player.level;
		playerRank.player = _row.player;
	}
	
}
