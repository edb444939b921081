/*
 * Fills a league summary card from a RankManager.CrownInfo; assigning null hides the card, and any
 * other value redraws each linked part that is present.
 */
using UnityEngine;

public class RankCrownInfo : MonoBehaviour
{
	public RankCrown crown;
	public CandyLabel title;
	public CandyLabel crownRank;
	public CandyLabel experienceRight;
	public CandyLabel experienceWrong;
	
	private RankManager.CrownInfo _info;
	
	public RankManager.CrownInfo crownInfo {
		set {
			_info = value;
			if (_info == null) {
				gameObject.SetActive(false);
			} else {
				updateWidget();
			}
		}
	}
	
	void updateWidget() {
		if (crown != null) {
			crown.league = _info.league;
		}
		
		if (title != null) {
			title.text = _info.title;
		}
		
		if (crownRank != null) {
			// Shows the league's rank range, e.g. 1 and 50 as "1-50".
			crownRank.text = _info.minRank.ToString() + '-' + _info.maxRank.ToString();
		}
		
		if (experienceRight != null) {
			experienceRight.text = IconStatus.addPlus(_info.experienceRightAnswer);
		}
		
		if (experienceWrong != null) {
			// Fed from experienceWonGame, with the same plus formatting as the line above.
			experienceWrong.text = IconStatus.addPlus(_info.experienceWonGame);
		}
	}
	
}
