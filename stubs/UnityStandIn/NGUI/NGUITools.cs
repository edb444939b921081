// Stand-in for NGUI's NGUITools: cloning a prefab under a parent, destroying an object after
// taking it out of its parent at once, adding a component only when missing, finding the root of
// an object, and playing a sound (there is no audio here: it prints the clip's name; isSoundOn,
// which the game's copy of NGUI added and src/SoundManager.cs sets, silences it).
using UnityEngine;

public static class NGUITools {
	static bool _isSoundOn = true;

	public static bool isSoundOn {
		get { return _isSoundOn; }
		set { _isSoundOn = value; }
	}

	/// <summary>Plays the clip once on the UI's audio source: there is no audio here, so it prints the
	/// clip's name, unless sound effects are off. Returns the source that played it: none.</summary>
	public static AudioSource PlaySound(AudioClip clip) {
		if (_isSoundOn && clip != null) {
			Debug.Log("[NGUI] sound " + clip.name);
		}
		return null;
	}

	/// <summary>Clones the prefab (keeping its name) under the parent, at the parent's origin with no
	/// rotation and unit scale, on the parent's layer.</summary>
	public static GameObject AddChild(this GameObject parent, GameObject prefab) {
		if (prefab == null) {
			return null;
		}
		GameObject go = (GameObject)Object.Instantiate(prefab, parent != null ? parent.transform : null);
		go.transform.localPosition = Vector3.zero;
		go.transform.localEulerAngles = Vector3.zero;
		go.transform.localScale = Vector3.one;
		if (parent != null) {
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Takes the object (a Transform or a GameObject stands for its GameObject) out of its
	/// parent at once, so the parent's childCount drops now, then destroys it at the end of the frame.</summary>
	public static void Destroy(Object obj) {
		if (obj == null) {
			return;
		}
		GameObject go = obj is Transform ? ((Transform)obj).gameObject : obj as GameObject;
		if (go != null) {
			go.transform.parent = null;
			Object.Destroy(go);
		} else {
			Object.Destroy(obj);
		}
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component {
		T comp = go.GetComponent<T>();
		if (comp == null) {
			comp = go.AddComponent<T>();
		}
		return comp;
	}

	/// <summary>The top-most ancestor of the object (the object itself when it has no parent).</summary>
	public static GameObject GetRoot(GameObject go) {
		return go != null ? go.transform.root.gameObject : null;
	}
}
