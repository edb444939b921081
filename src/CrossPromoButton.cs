/*
 * Holds a reference to a GGButton for a cross-promotion entry; it has no behavior of its own.
 */
using UnityEngine;

public class CrossPromoButton : MonoBehaviour {
	public GGButton		button;
}
