/*
 * Writing category shows that category's name from CategoryManager on the linked label.
 */
using UnityEngine;

public class CategoryLabel : MonoBehaviour {
	public CandyLabel label;

	public Category category {
		set {
			label.text = CategoryManager.getCategoryName(value);
		}
	}
}
