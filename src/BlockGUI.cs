/*
 * Makes everything under a root unclickable, except the objects named by ignoreLayer, by moving
 * them to the layer that clicks pass through; unblockGUI puts every layer back.
 */
using System.Collections.Generic;
using UnityEngine;

public class BlockGUI
{
	public const int IgnoreRaycastLayer = 2;

	Dictionary<GameObject, int> _layers = new Dictionary<GameObject, int>();

	public BlockGUI(GameObject root)
	{
		foreach (Transform t in root.GetComponentsInChildren<Transform>(true))
		{
			_layers[t.gameObject] = t.gameObject.layer;
			t.gameObject.layer = IgnoreRaycastLayer;
		}
	}

	public void ignoreLayer(GameObject go)
	{
		foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
		{
			restore(t.gameObject);
		}
	}

	public void unblockGUI()
	{
		foreach (GameObject go in new List<GameObject>(_layers.Keys))
		{
			restore(go);
		}
	}

	void restore(GameObject go)
	{
		int layer;
		if (_layers.TryGetValue(go, out layer))
		{
			_layers.Remove(go);
			if (go != null)
			{
				go.layer = layer;
			}
		}
	}
}
