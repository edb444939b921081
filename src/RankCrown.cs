/*
 * Shows the crown sprite for a league number, picked from leagueCrown by index.
 */
using UnityEngine;
using System.Collections.Generic;

public class RankCrown : MonoBehaviour
{
	[Header("RankCrown")]
	public UI2DSprite renderCrownTo;
	public int defaultLeague;
	
	[Header("Design")]
	public List<Sprite> leagueCrown = new List<Sprite>();
	
	private int _league = -1;
	public int league {
		get {
			return _league;
		}
		set {
			if (_league != value) {
				_league = value;
				int ix = _league;
				// Leagues past the list use its last sprite; league 0 or below shows no crown, so
				// entry 0 is never displayed.
				if (ix >= leagueCrown.Count) {
					ix = leagueCrown.Count - 1;
				}
				
				if (ix > 0) {
					renderCrownTo.sprite2D = leagueCrown[ix];
				} else {
					renderCrownTo.sprite2D = null;
				}
				
			}
		}
	}
	
	void Awake() {
		// The -1 start means no league yet, so defaultLeague applies only if nothing set one
		// before Awake.
		if (_league < 0) {
			league = defaultLeague;
		}
	}
	
}
