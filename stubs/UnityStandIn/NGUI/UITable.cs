// Stand-in for NGUI's UITable: Reposition stacks the active children from the table's origin
// downwards, each taking the height of the widget on it (none: no height). The table also
// repositions at Start, as NGUI's does.
using UnityEngine;

public class UITable : UIWidgetContainer {
	void Start() {
		Reposition();
	}

	public virtual void Reposition() {
		float y = 0f;
		foreach (Transform child in transform) {
			if (!child.gameObject.activeSelf) {
				continue;
			}
			UIWidget[] widgets = child.GetComponents<UIWidget>();
			float height = widgets.Length > 0 ? widgets[0].height : 0f;
			Vector3 p = child.localPosition;
			child.localPosition = new Vector3(p.x, y - height * 0.5f, p.z);
			y -= height;
		}
	}
}
