/*
 * Stretches this object's UIRect over a root object by anchoring all four edges to it with no
 * offset; AttachToRoot uses the NGUI root found from this object as that root.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnchorFullScreen : MonoBehaviour {
	public void AttachToRoot()
	{
		GameObject root =  NGUITools.GetRoot(gameObject);
		AttachTo(root);
	}

	public void AttachTo(GameObject root)
	{
		Transform target = root.GetComponent<Transform>();
		
		UIRect rect = GetComponent<UIRect>();
		// Anchors are set to update only on start, not every frame.
		rect.updateAnchors = UIRect.AnchorUpdate.OnStart;
		
		// A relative value of 1 pins right and top to the target's far edges, and 0 pins left and
		// bottom to its near edges, so the rect exactly covers the target.
		rect.rightAnchor.Set(target, 1f, 0f);
		rect.leftAnchor.Set(target, 0f, 0f);
		rect.bottomAnchor.Set(target, 0f, 0f);
		rect.topAnchor.Set(target, 1f, 0f);
		rect.ResetAnchors();
	}
}
