/*
 * Scrolls an NGUI scroll view so that a target transform sits at the centre of the panel. It then
 * clamps the result back inside the content bounds, once immediately and once a frame later.
 */
using System.Collections;
using UnityEngine;

internal static class ScrollViewExtenstions
{
	static void restrict(UIScrollView scrollview)
	{
		scrollview.RestrictWithinBounds(
			instant: true,
			horizontal: scrollview.canMoveHorizontally,
			vertical: scrollview.canMoveVertically);
	}

	private static IEnumerator restrictNextFrame(UIScrollView scrollview)
	{
		yield return 0;
		restrict(scrollview);
	}

	public static void centerOn(this UIScrollView scrollview, Transform target)
	{
		scrollview.ResetPosition();
		// Content that fits inside the panel cannot scroll, so it stays at its reset position.
		if (!scrollview.shouldMove)
			return;

		var corners = scrollview.panel.worldCorners;
		var panelCornersCenter = (corners[2] + corners[0])*0.5f;

		var cachedTransform = scrollview.panel.cachedTransform;

		var targetPositionLocal = cachedTransform.InverseTransformPoint(target.position);
		var panelCenterPositionLocal = cachedTransform.InverseTransformPoint(panelCornersCenter);

		var delta = targetPositionLocal - panelCenterPositionLocal;
		if (!scrollview.canMoveHorizontally)
			delta.x = 0;
		if (!scrollview.canMoveVertically)
			delta.y = 0;
		delta.z = 0;

		// Moving the panel one way and its clip offset the other way keeps the visible window
		// fixed on screen while the content shifts under it.
		cachedTransform.localPosition -= delta;
			
		var offset = scrollview.panel.clipOffset;
		offset.x += delta.x;
		offset.y += delta.y;
		scrollview.panel.clipOffset = offset;

		restrict(scrollview);
		scrollview.StartCoroutine(restrictNextFrame(scrollview));
	}
}
