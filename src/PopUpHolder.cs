/*
 * Animates a pop-up in on Start and out on hide. BlackPopUp, or any pop-up with forceFadeIn, fades
 * in, while the others slide in from the left; on hide, BlackPopUp fades out and every other size
 * slides out to the right, even if it faded in. Tweens run through a UTweenManager and UTweenable
 * found on the object or added on first use, and the hide callback runs once the exit tween ends.
 */
using UnityEngine;

public class PopUpHolder : MonoBehaviour 
{
	public PopUpHolder.Size popUpSize;
	public bool forceFadeIn = false;
	
	UTweenManager _tween;
	UTweenable _node;
	
	UIWidget widget;
	
	UTweenable node {
		get {
			if (_node == null) {
				_node = GetComponent<UTweenable>();
				if (!_node) {
					_node = gameObject.AddComponent<UTweenable>();
				}
			}
			return _node;
		}
	}
	
	UTweenManager tween {
		get {
			if (_tween == null) {
				_tween = GetComponent<UTweenManager>();
				if (!_tween) {
					_tween = gameObject.AddComponent<UTweenManager>();
				}
			}
			return _tween;
		}
	}
	
	void updateSize() {
		if (widget == null) {
			widget = GetComponent<UIWidget>();
		}
		if (popUpSize == PopUpHolder.Size.Small) {
			widget.topAnchor.Set(0.5f, 290);
			widget.bottomAnchor.Set(0.5f, -290);
			widget.leftAnchor.Set(0.5f, -245);
			widget.rightAnchor.Set(0.5f, 248);
		} else if (popUpSize == PopUpHolder.Size.Big) {
			widget.topAnchor.Set(0.5f, 390);
			widget.bottomAnchor.Set(0.5f, -390);
			widget.leftAnchor.Set(0.5f, -245);
			widget.rightAnchor.Set(0.5f, 248);
		} else if (popUpSize == PopUpHolder.Size.BlackPopUp) {
			widget.topAnchor.Set(1, 0);
			widget.bottomAnchor.Set(0, 0);
			widget.leftAnchor.Set(0, 0);
			widget.rightAnchor.Set(1, 0);
		}
	}
	
	void Awake() {
		if (widget == null) {
			widget = GetComponent<UIWidget>();
		}
	}
	
	void Start() {
		show ();
	}
	
	void moveIn() {
		UTweenable nd = node;
		UTweenManager tw = tween;
		// E.g. a 500-wide widget starts at x -1000, then EaseOutBack carries it to the origin over
		// 0.8 seconds with a slight overshoot.
		float width = widget.width * 2;
		nd.setPosition(new Vector2(-width, 0));
		tw.runAction(nd, UTweenAction.Ease(Easing.EaseOutBack, UTweenAction.MoveTo(0.8f, new Vector2(0, 0))), 0);
		
	}
	
	void fadeIn() {
		UTweenable nd = node;
		UTweenManager tw = tween;
		nd.setAlphaWidget(0);
		tw.runAction(nd, UTweenAction.FadeToWidget(0.4f, 1), 0);
	}
	
	void moveOut(CallbackVoid callback) {
		UTweenable nd = node;
		UTweenManager tw = tween;
		// Running tweens are stopped first so an unfinished entry animation can't fight the exit
		// move.
		tw.stopAllActions(nd);
		tw.runAction(
			nd,
			 UTweenAction.MoveTo(0.2f, new Vector2(widget.width * 2, 0)).then(UTweenAction.CallFunc(callback)), 
			0);
		
	}
	
	void fadeOut(CallbackVoid callback) {
		UTweenable nd = node;
		UTweenManager tw = tween;
		tw.stopAllActions(nd);
		tw.runAction( 
			nd, 
			UTweenAction.FadeToWidget(0.2f, 0f).then(UTweenAction.CallFunc(callback)), 
			0
			);
		
	}
	
	private void show() {
		if (popUpSize == PopUpHolder.Size.BlackPopUp || forceFadeIn) {
			fadeIn();
		} else {
			moveIn();
		}
	}
	
	bool _hide_started = false;
	
	public void hide(CallbackVoid callback) {
		// Only the first call does anything; later callbacks are dropped, so the exit runs once.
		if (!_hide_started) {
			_hide_started = true;
			if (popUpSize == PopUpHolder.Size.BlackPopUp) {
				fadeOut(callback);
			} else {
				moveOut(callback);
			}
		}
	}
	
	public enum Size
	{
		Small,
		Big,
		BlackPopUp,
	}

}
