/*
 * Fills a reward badge with a signed amount and shows either the star or the experience icon by
 * mode.
 */
using UnityEngine;

public class IconStatus : MonoBehaviour {	
	public CandyLabel quantityLabel;
	public Transform starLabel;
	public Transform experienceLabel;

	public enum IconStatusMode {
		StarLabel,
		ExperienceLavel
	}
	
	/// <summary>
	/// Negatives already carry a minus sign; zero and positives get a plus, so 5 gives +5 and 0
	/// gives +0.
	/// </summary>
	public static string addPlus (int quantity) {
		if (quantity < 0) return quantity.ToString();
		return "+" + quantity.ToString();
	}
	
	public void create(int quantity, IconStatusMode mode) {
		quantityLabel.text = addPlus(quantity);
		if (mode == IconStatusMode.StarLabel) {
			starLabel.gameObject.SetActive(true);
			experienceLabel.gameObject.SetActive(false);
		} else {
			starLabel.gameObject.SetActive(false);
			experienceLabel.gameObject.SetActive(true);
		}
	}
}
