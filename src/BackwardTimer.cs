/*
 * Shows a countdown to a stored end time on a label, redrawn on each tick of the shared per-second
 * signal while enabled; startTimer sets the target and draws at once.
 */
using UnityEngine;

public class BackwardTimer : MonoBehaviour {
	public CandyLabel timerLabel;
    
    private int endTime;
    
	void OnEnable () {
        EachSecond.Instance.signalEachSecond.AddListener(updateTimer);
	}
	
	void OnDisable () {
		EachSecond.Instance.signalEachSecond.RemoveListener(updateTimer);        
	}
	
    public void startTimer(int end_time) {
        endTime = end_time;
        updateTimer();
    }

	void updateTimer () {
		// An endTime of 0 means no timer has been started, so the label is left alone.
		if (timerLabel == false || endTime == 0) return;		
        
        int left = endTime - TimeUtils.Now;
        // Past the end the value is clamped, e.g. endTime 1000 at Now 1010 shows 0 rather than
        // -10.
        if (left <= 0) {
            left = 0;
        }
        
        timerLabel.text = TimeFormat.secondsToTime(left, true);
	}
}
