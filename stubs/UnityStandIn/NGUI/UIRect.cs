// Stand-in for NGUI's UIRect: the abstract base of widgets and panels. It holds the alpha, the
// corners in world space and the four anchors: a side set on a target follows that target's
// rectangle (relative 0 = its left/bottom edge, 1 = its right/top edge, plus an absolute offset).
// Anchors are applied at Start, every frame for AnchorUpdate.OnUpdate, once more after
// ResetAnchors, and at once by UpdateAnchors.
using System;
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
	[Serializable]
	public class AnchorPoint {
		public Transform target;
		public float relative;
		public int absolute;

		public AnchorPoint() {
		}

		public AnchorPoint(float relative) {
			this.relative = relative;
		}

		public void Set(float relative, float absolute) {
			this.relative = relative;
			this.absolute = Mathf.RoundToInt(absolute);
		}

		public void Set(Transform target, float relative, float absolute) {
			this.target = target;
			Set(relative, absolute);
		}
	}

	public enum AnchorUpdate {
		OnEnable,
		OnUpdate,
		OnStart,
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint();
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	bool _anchorsPending;

	/// <summary>This rect's own alpha.</summary>
	public abstract float alpha { get; set; }

	/// <summary>Bottom-left, top-left, top-right, bottom-right.</summary>
	public abstract Vector3[] worldCorners { get; }

	public Transform cachedTransform { get { return transform; } }

	/// <summary>Anchors all four sides to the edges of the object's rectangle.</summary>
	public void SetAnchor(GameObject go) {
		Transform t = go != null ? go.transform : null;
		leftAnchor.Set(t, 0f, 0f);
		rightAnchor.Set(t, 1f, 0f);
		bottomAnchor.Set(t, 0f, 0f);
		topAnchor.Set(t, 1f, 0f);
		UpdateAnchors();
	}

	/// <summary>Takes the anchors up again: they are applied at the next frame, whatever updateAnchors says.</summary>
	public void ResetAnchors() {
		_anchorsPending = true;
	}

	/// <summary>Applies the anchors now.</summary>
	public void UpdateAnchors() {
		_anchorsPending = false;
		if (isAnchored) {
			ApplyAnchors();
		}
	}

	protected bool isAnchored {
		get { return leftAnchor.target != null || rightAnchor.target != null || bottomAnchor.target != null || topAnchor.target != null; }
	}

	/// <summary>Moves and sizes the rect after its anchors (widgets do; panels keep their place).</summary>
	protected virtual void ApplyAnchors() {
	}

	void OnEnable() {
		if (updateAnchors == AnchorUpdate.OnEnable) {
			_anchorsPending = true;
		}
	}

	void Start() {
		UpdateAnchors();
	}

	void Update() {
		if (_anchorsPending || updateAnchors == AnchorUpdate.OnUpdate) {
			UpdateAnchors();
		}
	}

	/// <summary>Where an anchored side lands, along x or y, in the space of this rect's parent.</summary>
	protected float AnchorEdge(AnchorPoint anchor, bool horizontal) {
		Vector3[] corners = TargetCorners(anchor.target);
		Vector3 low = ToParentSpace(corners[0]);
		Vector3 high = ToParentSpace(corners[2]);
		float from = horizontal ? low.x : low.y;
		float to = horizontal ? high.x : high.y;
		return from + (to - from) * anchor.relative + anchor.absolute;
	}

	static Vector3[] TargetCorners(Transform target) {
		UIRect[] rects = target.GetComponents<UIRect>();
		if (rects.Length > 0) {
			return rects[0].worldCorners;
		}
		Vector3 p = target.position;
		return new Vector3[] { p, p, p, p };
	}

	Vector3 ToParentSpace(Vector3 world) {
		Transform parent = transform.parent;
		return parent != null ? parent.InverseTransformPoint(world) : world;
	}
}
