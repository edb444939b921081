// Stand-in for NGUI's UIPanel: draw order (depth) and alpha of the widgets below it, and the
// window it shows: a screen-sized rectangle centred on clipOffset in the panel's own space.
using UnityEngine;

public class UIPanel : UIRect {
	[SerializeField]
	float _alpha = 1f;
	[SerializeField]
	int _depth;
	[SerializeField]
	Vector2 _clipOffset;

	public override float alpha {
		get { return _alpha; }
		set { _alpha = Mathf.Clamp01(value); }
	}

	public int depth {
		get { return _depth; }
		set { _depth = value; }
	}

	public Vector2 clipOffset {
		get { return _clipOffset; }
		set { _clipOffset = value; }
	}

	public override Vector3[] worldCorners {
		get {
			float w = Screen.width * 0.5f;
			float h = Screen.height * 0.5f;
			float x = _clipOffset.x;
			float y = _clipOffset.y;
			Transform t = transform;
			return new Vector3[] {
				t.TransformPoint(new Vector3(x - w, y - h)),
				t.TransformPoint(new Vector3(x - w, y + h)),
				t.TransformPoint(new Vector3(x + w, y + h)),
				t.TransformPoint(new Vector3(x + w, y - h)),
			};
		}
	}
}
