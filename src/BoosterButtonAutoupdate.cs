/*
 * Keeps a BoosterButton's quantity in step with BoosterManager while this component is enabled. It
 * subscribes and reads the current count on enable, and unsubscribes on disable. Change signals
 * for other boosters are ignored.
 */
using UnityEngine;

public class BoosterButtonAutoupdate : MonoBehaviour {
	BoosterButton _button;

	void Awake() {
		_button = GetComponent<BoosterButton>();
	}

	void OnEnable() {
		BoosterManager.Instance.signalBoosterQuantityChanged.AddListener(updateCount);
		// Reads the count right away, so a button that is enabled again shows changes it missed
		// while disabled.
		updateCount(_button.booster, BoosterManager.Instance.getBoosterQuantity(_button.booster));
	}

	void OnDisable() {
		BoosterManager.Instance.signalBoosterQuantityChanged.RemoveListener(updateCount);
	}

	void updateCount(Booster booster, int quantity)
	{
		if (booster == _button.booster)
		{
			_button.quantity = quantity;
		}
	}
}
