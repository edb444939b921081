/*
 * Starts an endless pulse from Start: the object scales up to 1.05 and back to 1, and the pair
 * repeats forever.
 */
using UnityEngine;

public class AnimationPulseBigSmall : MonoBehaviour {
	UTweenManager _tween;
	UTweenable _node;

	/// <summary>
	/// Finds the UTweenManager on this object on first use, adds one if there is none, and caches
	/// it; the node property does the same for UTweenable.
	/// </summary>
	UTweenManager tween {
		get {
			if (_tween == null)
			{
				_tween = GetComponent<UTweenManager>();
				if (_tween == null)
				{
					_tween = gameObject.AddComponent<UTweenManager>();
				}
			}
			return _tween;
		}
	}

	UTweenable node {
		get {
			if (_node == null)
			{
				_node = GetComponent<UTweenable>();
				if (_node == null)
				{
					_node = gameObject.AddComponent<UTweenable>();
				}
			}
			return _node;
		}
	}

	void Start () {
		tween.runAction(node,
		                UTweenAction.RepeatForever(
			UTweenAction.ScaleTo(0.9f, 1.05f)
			.then(UTweenAction.ScaleTo(0.9f, 1f)))
			);
	}
}
