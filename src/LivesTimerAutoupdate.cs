/*
 * Shows the time to the next life, a translated "Full", or the remaining unlimited-lives time,
 * redrawn on enable, on timer changes and on life count changes.
 */
using UnityEngine;

public class LivesTimerAutoupdate : MonoBehaviour {
	public UILabel timerLabel;
	
	void OnEnable () {
        LifeManager.Instance.signalOnTimeToNextChanged.AddListener(updateTimer);
        // A change in life count can switch between full and not full, so the label is redrawn
        // with the current timeToNext.
        LifeManager.Instance.signalOnLifeQuantityChanged.AddListener(onLifeQuantityChanged);
		updateTimer(LifeManager.Instance.timeToNext);
	}
	
	void OnDisable() {
        LifeManager.Instance.signalOnTimeToNextChanged.RemoveListener(updateTimer);
        LifeManager.Instance.signalOnLifeQuantityChanged.RemoveListener(onLifeQuantityChanged);
	}

	void onLifeQuantityChanged(int count) {
		updateTimer(LifeManager.Instance.timeToNext);
	}
	
	string _full_text;
	
	void updateTimer(int time_to_next) {
		if (timerLabel == false) {
			return;
		}
        string timer_text = null;
        // The unlimited check comes first, so that mode shows a time even when lives are full.
        if (LifeManager.Instance.isUnlimitedLives()) {
            timer_text = TimeFormat.secondsToTime(time_to_next, true);    
        } else if (LifeManager.Instance.isFullLife()) {
			// The translated word is looked up once and reused on later redraws.
			if (_full_text == null) {
				_full_text = Translation._("Full");
			}
		    timer_text = _full_text;
        } else {
            timer_text = TimeFormat.secondsToTime(time_to_next, false);    
        }
		timerLabel.text = timer_text;
	}
}
