/*
 * Stores a prefab and its parent widget; create instantiates the prefab under that widget,
 * stretched to fill it, and returns its T component.
 */
using System;
using UnityEngine;

[Serializable]
public class ChildPrefab
{
    public GameObject prefab;
    public UIWidget parent;

    public ChildPrefab(UIWidget parent, GameObject prefab)
    {
        this.parent = parent;
        this.prefab = prefab;
    }

    public T create<T>() where T : MonoBehaviour
    {
        return PrefabUtils.createAndPlacePrefab<T>(parent, prefab);
    }
}
