/*
 * Rotates this object endlessly from Start with RotateBy(4, 360). It adds UTweenManager and
 * UTweenable if they are missing.
 */
using UnityEngine;

public class RotateForever : MonoBehaviour {
	UTweenManager _tween;
	UTweenable _node;

	UTweenManager tween {
		get {
			if (_tween == null)
			{
				// Gives back the existing component, or adds one, and caches it.
				_tween = NGUITools.AddMissingComponent<UTweenManager>(gameObject);
			}
			return _tween;
		}
	}
	
	UTweenable node {
		get {
			if (_node == null)
			{
				_node = NGUITools.AddMissingComponent<UTweenable>(gameObject);
			}
			return _node;
		}
	}

	// Use this for initialization
	void Start () {
		tween.runAction(node, UTweenAction.RepeatForever(
			UTweenAction.RotateBy(4, 360)));
	}
}
