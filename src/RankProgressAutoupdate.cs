/*
 * Keeps a RankProgress and a button in step with the current player, drawing once on Start and
 * again on each player-updated signal while enabled.
 */
using UnityEngine;

public class RankProgressAutoupdate : MonoBehaviour
{
	public RankProgress progress;
	public GGButton button;
	
	// Use this for initialization
	void Start () {
		updateStatus(Api.Instance.currentPlayer);
	}
	
	void OnEnable() 
	{
		Api.Instance.signalPlayerUpdated.AddListener(updateStatus);
	}
	
	void OnDisable() 
	{
		Api.Instance.signalPlayerUpdated.RemoveListener(updateStatus);
	}
	
	void updateStatus(Player player) {
		if (progress != null) {
			progress.player = player;
		}
		
		if (button != null) {
			// The button is usable only once the player's league is above zero.
			button.isEnabled = (player.league > 0);
		}
	}
	
}
