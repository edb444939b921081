/*
 * Shows a percentage label and a loading wheel while a LoadingTask runs. The scene itself can be
 * opened either synchronously or asynchronously.
 */
using UnityEngine;

public class LoadingScene : GameScene {
	public UILabel _loading_percents;
	public Wheel _wheel;
	private int _last_percents = -1;

	// Use this for initialization
	void Start () {
		_loading_percents.text = string.Empty;
		_wheel.startLoadingNoAnimation();
	}

	public void runLoadingTask(LoadingTask task, CallbackVoid result) {
		// Reset to -1 so the first report, even 0, is shown; after that the label is rewritten
		// only when the value changes.
		_last_percents = -1;
		task.prepare();
		
		task.start(delegate(int percents) {
			
			if(percents != _last_percents) {
				_last_percents = percents;
				_loading_percents.text = percents.ToString() + "%";
			}
			
		}, result);
	}

    public static void openScene(GameScene.Callback<LoadingScene> callback, bool sync = false) {
        if(sync){
            GameScene.openScene<LoadingScene>("Loading", callback);
        }else{
		    GameScene.openSceneAsync<LoadingScene>("Loading", callback);
        }
	}
}
