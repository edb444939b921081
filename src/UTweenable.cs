/*
 * The node that UTweenManager animates: the local position (x, y), scale (x, y) and z-rotation of
 * its GameObject, and the alpha of the NGUI widget on it. An anchored widget would be put back in
 * its place by its anchors; with AnchoredUIWidgetMode, UpdateAnchors places it by its anchors once
 * and then lets them go, so that the node can move it from there.
 */
using UnityEngine;

public class UTweenable : MonoBehaviour
{
	bool _anchored_mode = false;
	UIWidget _widget;

	UIWidget widget {
		get {
			if (_widget == null) {
				_widget = GetComponent<UIWidget>();
			}
			return _widget;
		}
	}

	public bool AnchoredUIWidgetMode {
		get {
			return _anchored_mode;
		}
		set {
			_anchored_mode = value;
		}
	}

	public void UpdateAnchors() {
		UIWidget w = widget;
		if (w == null) {
			return;
		}
		w.UpdateAnchors();
		if (_anchored_mode) {
			w.leftAnchor.target = null;
			w.rightAnchor.target = null;
			w.bottomAnchor.target = null;
			w.topAnchor.target = null;
		}
	}

	public Vector2 getPosition() {
		Vector3 position = transform.localPosition;
		return new Vector2(position.x, position.y);
	}

	public void setPosition(Vector2 position) {
		Vector3 current = transform.localPosition;
		transform.localPosition = new Vector3(position.x, position.y, current.z);
	}

	public Vector2 getScale() {
		Vector3 scale = transform.localScale;
		return new Vector2(scale.x, scale.y);
	}

	public void setScale(Vector2 scale) {
		Vector3 current = transform.localScale;
		transform.localScale = new Vector3(scale.x, scale.y, current.z);
	}

	public float getRotation() {
		return transform.localEulerAngles.z;
	}

	public void setRotation(float angle) {
		Vector3 current = transform.localEulerAngles;
		transform.localEulerAngles = new Vector3(current.x, current.y, angle);
	}

	public float getAlphaWidget() {
		UIWidget w = widget;
		return w != null ? w.alpha : 1f;
	}

	public void setAlphaWidget(float alpha) {
		UIWidget w = widget;
		if (w != null) {
			w.alpha = alpha;
		}
	}
}
