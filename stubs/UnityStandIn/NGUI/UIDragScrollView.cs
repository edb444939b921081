// Stand-in for NGUI's UIDragScrollView: names the scroll view that a drag on this object moves.
// The game sets it by code after cloning a row, so it is not serialized here (a serialized
// reference would make the stand-in fill it with an empty scroll view).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour {
	[System.NonSerialized]
	public UIScrollView scrollView;
}
