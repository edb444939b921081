/*
 * Shows a player's rank number and, when a crown is linked, the crown for the player's league;
 * noCrown hides the crown on Awake.
 */
using UnityEngine;

public class RankProgress : MonoBehaviour {
	public RankCrown crown;
	public CandyLabel rankLabel;
	
	public bool noCrown;
	
	private PlayerShort _player;
	
	public PlayerShort player {
		get {
			return _player;
		}
		
		set {
			_player = value;
			if (crown != null) {
				crown.league = _player.league;
			}
			rankLabel.text = _player.rank.ToString();
		}
	}
	
	void Awake() {
		if (noCrown) {
			crown.gameObject.SetActive(false);
		}
	}
}
