// Stand-in for NGUI's TweenAlpha: moves the alpha of the UIRect (widget or panel) on its object
// from `from` to `to` over the tween's duration.
using UnityEngine;

public class TweenAlpha : UITweener {
	public float from = 1f;
	public float to = 1f;

	UIRect _rect;

	protected override void OnUpdate(float factor) {
		if (_rect == null) {
			_rect = GetComponent<UIRect>();
		}
		if (_rect != null) {
			_rect.alpha = from * (1f - factor) + to * factor;
		}
	}
}
