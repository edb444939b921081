// Stand-in for NGUI's UIScrollView: scrolls the widgets below it inside the window of the panel on
// its object (UIPanel.worldCorners). Scrolling moves the panel one way and its clipOffset the other,
// so the window stays where it is and the content slides under it. Vertical unless the serialized
// _horizontal/_vertical say otherwise (scenes.txt may set them). shouldMove is public here, as the
// game's own copy of NGUI had it.
using UnityEngine;

public class UIScrollView : MonoBehaviour {
	struct Area {
		public float left;
		public float bottom;
		public float right;
		public float top;

		public static Area Empty {
			get {
				Area a = new Area();
				a.left = a.bottom = float.MaxValue;
				a.right = a.top = float.MinValue;
				return a;
			}
		}

		public float width { get { return right - left; } }
		public float height { get { return top - bottom; } }

		public void Add(Vector3 p) {
			left = Mathf.Min(left, p.x);
			bottom = Mathf.Min(bottom, p.y);
			right = Mathf.Max(right, p.x);
			top = Mathf.Max(top, p.y);
		}
	}

	[SerializeField]
	bool _horizontal;
	[SerializeField]
	bool _vertical = true;

	UIPanel _panel;

	public UIPanel panel {
		get {
			if (_panel == null) {
				_panel = GetComponent<UIPanel>();
			}
			return _panel;
		}
	}

	public bool canMoveHorizontally { get { return _horizontal; } }
	public bool canMoveVertically { get { return _vertical; } }

	/// <summary>Whether the content is larger than the window along a direction it can move in.</summary>
	public bool shouldMove {
		get {
			Area content;
			Area view;
			if (!Measure(out content, out view)) {
				return false;
			}
			return (_horizontal && content.width > view.width) || (_vertical && content.height > view.height);
		}
	}

	/// <summary>Moves the content back so that it covers the window (content smaller than the window
	/// goes to its top-left); true when it had to move.</summary>
	public bool RestrictWithinBounds(bool instant, bool horizontal, bool vertical) {
		Area content;
		Area view;
		if (!Measure(out content, out view)) {
			return false;
		}
		float dx = horizontal ? Constrain(content.left, content.right, view.left, view.right, true) : 0f;
		float dy = vertical ? Constrain(content.bottom, content.top, view.bottom, view.top, false) : 0f;
		if (dx == 0f && dy == 0f) {
			return false;
		}
		MoveContent(dx, dy);
		return true;
	}

	/// <summary>Scrolls back to the start: the content's top-left corner at the window's.</summary>
	public void ResetPosition() {
		Area content;
		Area view;
		if (Measure(out content, out view)) {
			MoveContent(_horizontal ? view.left - content.left : 0f, _vertical ? view.top - content.top : 0f);
		}
	}

	/// <summary>The shift that brings [min, max] over [viewMin, viewMax]; content smaller than the
	/// window goes to the window's start (left, or top).</summary>
	static float Constrain(float min, float max, float viewMin, float viewMax, bool startAtMin) {
		if (max - min <= viewMax - viewMin) {
			return startAtMin ? viewMin - min : viewMax - max;
		}
		if (min > viewMin) {
			return viewMin - min;
		}
		if (max < viewMax) {
			return viewMax - max;
		}
		return 0f;
	}

	void MoveContent(float dx, float dy) {
		transform.localPosition += new Vector3(dx, dy, 0f);
		UIPanel p = panel;
		if (p != null) {
			Vector2 offset = p.clipOffset;
			p.clipOffset = new Vector2(offset.x - dx, offset.y - dy);
		}
	}

	/// <summary>The bounds of the active widgets below and of the window, in this object's space;
	/// false when there is no panel or no content.</summary>
	bool Measure(out Area content, out Area view) {
		content = Area.Empty;
		view = Area.Empty;
		UIPanel p = panel;
		if (p == null) {
			return false;
		}
		foreach (Vector3 corner in p.worldCorners) {
			view.Add(transform.InverseTransformPoint(corner));
		}
		bool any = false;
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>()) {
			foreach (Vector3 corner in w.worldCorners) {
				content.Add(transform.InverseTransformPoint(corner));
			}
			any = true;
		}
		return any;
	}
}
