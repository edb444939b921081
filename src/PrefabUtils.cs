/*
 * Instantiates a prefab under an NGUI widget, stretches it over that widget when it has a UIRect,
 * and returns its T component.
 */
using UnityEngine;

public class PrefabUtils
{
    public static T createAndPlacePrefab<T>(UIWidget parent, GameObject prefab) where T:MonoBehaviour
    {
        GameObject newPrefab = NGUITools.AddChild(parent.gameObject, prefab);

        UIRect rect = newPrefab.GetComponent<UIRect>();
        if (rect != null)
        {
            rect.SetAnchor(parent.gameObject);
            // Each side sits on the matching parent edge with zero offset, so the child fills the
            // parent exactly.
            rect.topAnchor.Set(1f, 0f);
            rect.bottomAnchor.Set(0f, 0f);
            rect.leftAnchor.Set(0f, 0f);
            rect.rightAnchor.Set(1f, 0f);

            rect.updateAnchors = UIRect.AnchorUpdate.OnStart;
            rect.UpdateAnchors();
        }

        return newPrefab.GetComponent<T>();
    }
}
