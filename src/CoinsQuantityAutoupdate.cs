/*
 * Mirrors the coin count into a label, filled once in Start and then kept current through the coin
 * manager's update signal while enabled.
 */
using UnityEngine;

public class CoinsQuantityAutoupdate : MonoBehaviour {
	public UILabel coinsLabel;
	
	void Start() {
		updateCount(CoinsManager.Instance.coinsQuantity);
	}
	
	void OnEnable () {
        CoinsManager.Instance.signalOnCoinsUpdated.AddListener(updateCount);
	}
	
	void OnDisable () {
        CoinsManager.Instance.signalOnCoinsUpdated.RemoveListener(updateCount);		
	}
		
	void updateCount(int count) {
		if (coinsLabel == false) return;			
		coinsLabel.text = count.ToString();
	}
}
