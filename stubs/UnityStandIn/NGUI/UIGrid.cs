// Stand-in for NGUI's UIGrid: Reposition lays the active children out in one column, cellHeight
// apart and centred on the grid (as src/WidgetSizeFitGrid.cs measures it), then calls
// onReposition. The grid also repositions at Start, as NGUI's does.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : UIWidgetContainer {
	public delegate void OnReposition();

	public float cellWidth = 200f;
	public float cellHeight = 200f;

	[System.NonSerialized]
	public OnReposition onReposition;

	void Start() {
		Reposition();
	}

	public virtual void Reposition() {
		List<Transform> children = new List<Transform>();
		foreach (Transform child in transform) {
			if (child.gameObject.activeSelf) {
				children.Add(child);
			}
		}
		float top = (children.Count - 1) * 0.5f * cellHeight;
		for (int i = 0; i < children.Count; i++) {
			Vector3 p = children[i].localPosition;
			children[i].localPosition = new Vector3(0f, top - i * cellHeight, p.z);
		}
		if (onReposition != null) {
			onReposition();
		}
	}
}
