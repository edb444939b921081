/*
 * Mirrors the life count into a label while enabled, redrawn on enable and on each life change
 * signal.
 */
using UnityEngine;

public class LivesQuantityAutoupdate : MonoBehaviour {
	public UILabel countLabel;

	void OnEnable () {
        LifeManager.Instance.signalOnLifeQuantityChanged.AddListener(updateCount);
		updateCount(LifeManager.Instance.lifeQuantity);
	}
	
	void OnDisable () {
        LifeManager.Instance.signalOnLifeQuantityChanged.RemoveListener(updateCount);
	}

	void updateCount(int count) {
		if (countLabel == false) {
			return;
		}
		// In unlimited mode the infinity sign replaces the number, whatever count was passed.
		if (LifeManager.Instance.isUnlimitedLives()) {
            countLabel.text = "∞";
        } else {
		    countLabel.text= count.ToString();
        }
	}
}
