/*
 * Resizes this widget to wrap a grid each time the grid repositions, adding padding on each side,
 * centring the grid inside that padding, and then repositioning the listed tables so they lay out
 * around the new size.
 */
using UnityEngine;
using System.Collections.Generic;

public class WidgetSizeFitGrid : MonoBehaviour {
	public UIGrid _grid;
	private UIWidget _widget;

	public List<UITable> notifyTableOnResize;
	
	public int paddingTop;
	public int paddingBottom;
	public int paddingLeft;
	public int paddingRight;	
	
	UIWidget widget {
		get {
			if (_widget == null) {
				_widget = GetComponent<UIWidget>();
			}
			return _widget;
		}
	}
	
	void Awake() {
		// Subscribed in Awake so every later grid reposition resizes the widget.
		_grid.onReposition += onGridChanged;
		
	}
	
	void onGridChanged() {
		if (_grid == null) {
			return;
		}
		Transform gridTransform = _grid.transform;
        
        int max_w = (int)_grid.cellWidth;
        // Width is one cell and height is cells times children, so a single column is assumed;
        // every child transform counts, active or not.
        int max_h = (int)(_grid.cellHeight * gridTransform.childCount);

		UIWidget widget = this.widget;
		
		widget.width = max_w + paddingLeft + paddingRight;
		widget.height = max_h + paddingTop + paddingBottom;

		Vector3 gridPosition = gridTransform.localPosition;
		// The grid is offset by half the padding difference; e.g. top 10, bottom 20, cellHeight 50
		// and 4 children give height 230 and grid y 5.
		gridPosition.x = (paddingLeft - paddingRight) * 0.5f;
		gridPosition.y = (paddingBottom - paddingTop) * 0.5f;
		gridTransform.localPosition = gridPosition;
		
		if (notifyTableOnResize != null) {
			foreach(UITable table in notifyTableOnResize) {
				if (table != null) {
					table.Reposition();
				}
			}
		}

		// Anchors are refreshed last so widgets anchored to this one follow the new size.
		widget.UpdateAnchors();
	}
}
