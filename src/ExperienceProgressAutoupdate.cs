/*
 * Keeps an ExperienceProgress in step with the current player, drawing once on Start and again on
 * each player-updated signal while the object is enabled.
 */
using UnityEngine;

public class ExperienceProgressAutoupdate : MonoBehaviour {
	
	public ExperienceProgress progress;
	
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
	
	void updateStatus(Player player) 
	{
		if (progress != null) {
			progress.updatePlayer(player);
		}
	}
}
