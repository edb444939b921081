/*
 * Stores the last level and league the player was shown in KeyValue and compares them with the
 * current player. Call init first, then the matching save method after each announcement.
 */
using UnityEngine;

public class LevelUpManager {

	private const string LAST_LEVEL_KEY = "levup_level";
	private const string LAST_LEAGUE_KEY = "levup_league";

	private LevelUpManager() {
	}


	private int _saved_level;
	private int _saved_league;

	public void init() {
		Player player = Api.Instance.currentPlayer;

		// -1 marks a key never written; on first start storage takes the player's current values,
		// so nothing shows until they change.
		_saved_level = KeyValue.readInt(LAST_LEVEL_KEY,-1);
		_saved_league = KeyValue.readInt(LAST_LEAGUE_KEY,-1);

		if (_saved_level == -1) {
			KeyValue.writeInt(LAST_LEVEL_KEY,player.level);
		}
		if (_saved_league == -1) {
			KeyValue.writeInt(LAST_LEAGUE_KEY,player.league);
		}
	}




	public bool isTimeToShowLevelUp() {
		Player player = Api.Instance.currentPlayer;
	
		return  player.level != KeyValue.readInt(LAST_LEVEL_KEY,-1);
	}


	public bool isTimeToShowLeagueChange() {
		Player player = Api.Instance.currentPlayer;

		// League 0 or below never triggers, even when the stored league differs.
		return  player.league != KeyValue.readInt(LAST_LEAGUE_KEY,-1) && player.league > 0;
	}





	public void saveLevelUpWasShown() {
		Player player = Api.Instance.currentPlayer;
		KeyValue.writeInt(LAST_LEVEL_KEY,player.level);
	}

	public void saveLeagueChangeWasShown() {
		Player player = Api.Instance.currentPlayer;
		KeyValue.writeInt(LAST_LEAGUE_KEY,player.league);
	}






    private static LevelUpManager instance;

	public static LevelUpManager Instance {
		get {
			if (instance == null) {
				instance = new LevelUpManager();
				
			}
			return instance;
		}
	}

	public static void relogin() {
		
		// The next Instance access builds a new manager whose fields stay unset until init runs.
		instance = null;
				
	}
}
