// Stand-in for NGUI's UIWidget: a rectangle centred on its transform with a size, a colour (whose
// alpha is the widget's alpha) and a depth, all serialized so that a cloned prefab keeps them.
// Anchors place and size it in its parent's space.
using UnityEngine;

public class UIWidget : UIRect {
	[SerializeField]
	Color _color = Color.white;
	[SerializeField]
	int _width = 100;
	[SerializeField]
	int _height = 100;
	[SerializeField]
	int _depth;

	public Color color {
		get { return _color; }
		set { _color = value; }
	}

	public override float alpha {
		get { return _color.a; }
		set { _color.a = value; }
	}

	public int depth {
		get { return _depth; }
		set { _depth = value; }
	}

	public int width {
		get { return _width; }
		set { _width = value < 0 ? 0 : value; }
	}

	public int height {
		get { return _height; }
		set { _height = value < 0 ? 0 : value; }
	}

	public override Vector3[] worldCorners {
		get {
			float w = _width * 0.5f;
			float h = _height * 0.5f;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(-w, -h)),
				t.TransformPoint(new Vector3(-w, h)),
				t.TransformPoint(new Vector3(w, h)),
				t.TransformPoint(new Vector3(w, -h)),
			};
		}
	}

	protected override void ApplyAnchors() {
		Vector3 pos = transform.localPosition;
		float left = pos.x - _width * 0.5f;
		float right = pos.x + _width * 0.5f;
		float bottom = pos.y - _height * 0.5f;
		float top = pos.y + _height * 0.5f;
		if (leftAnchor.target != null) {
			left = AnchorEdge(leftAnchor, true);
		}
		if (rightAnchor.target != null) {
			right = AnchorEdge(rightAnchor, true);
		}
		if (bottomAnchor.target != null) {
			bottom = AnchorEdge(bottomAnchor, false);
		}
		if (topAnchor.target != null) {
			top = AnchorEdge(topAnchor, false);
		}
		width = Mathf.RoundToInt(right - left);
		height = Mathf.RoundToInt(top - bottom);
		transform.localPosition = new Vector3((left + right) * 0.5f, (bottom + top) * 0.5f, pos.z);
	}
}
