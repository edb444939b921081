// Stand-in for UnityEngine.Object, GameObject, Component, Behaviour, MonoBehaviour and Transform:
// the object tree, Unity's fake null, components and the lifecycle messages, driven by Engine.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal bool _destroyed;
		string _name;

		public virtual string name {
			get { return _name; }
			set { _name = value; }
		}

		public static bool operator ==(Object x, Object y) {
			bool xNull = (object)x == null || x._destroyed;
			bool yNull = (object)y == null || y._destroyed;
			if (xNull || yNull) {
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) {
			return !(x == y);
		}

		public static implicit operator bool(Object exists) {
			return exists != null;
		}

		public override bool Equals(object other) {
			return ReferenceEquals(this, other) || (other == null && _destroyed);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		public override string ToString() {
			return name + " (" + GetType().Name + ")";
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0f);
		}

		public static void Destroy(Object obj, float t) {
			if ((object)obj != null) {
				Engine.QueueDestroy(obj, t);
			}
		}

		/// <summary>
		/// Does nothing in this stub, while Unity keeps the target alive when a new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
		}

		public static T FindObjectOfType<T>() where T : Object {
			foreach (GameObject root in Engine.Roots) {
				foreach (Component c in root.AllComponents(false)) {
					if (c is T) {
						return (T)(object)c;
					}
				}
			}
			return null;
		}

		public static Object Instantiate(Object original, Transform parent) {
			return Engine.Clone(original, parent);
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> _components = new List<Component>();
		internal bool _activeSelf = true;
		internal bool _placeholder;
		readonly Transform _transform;

		public GameObject() : this("New Game Object") {
		}

		public GameObject(string name) {
			this.name = name;
			_transform = new Transform();
			_transform._gameObject = this;
			_components.Add(_transform);
			Engine.AddRoot(this);
		}

		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _activeSelf; } }
		/// <summary>
		/// Takes any int here, while Unity's setter logs an error and keeps the old layer for
		/// values outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public bool activeInHierarchy {
			get {
				for (Transform t = _transform; t != null; t = t._parent) {
					if (!t._gameObject._activeSelf || t._gameObject._destroyed) {
						return false;
					}
				}
				return true;
			}
		}

		public void SetActive(bool value) {
			if (value == _activeSelf) {
				return;
			}
			if (value) {
				_activeSelf = true;
				Engine.Activate(this);
			} else {
				Engine.Deactivate(this);
				_activeSelf = false;
			}
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type) {
			return Engine.AddComponent(this, type, false);
		}

		public T GetComponent<T>() {
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type) {
			foreach (Component c in _components) {
				if (type.IsInstanceOfType(c) && !c._destroyed) {
					return c;
				}
			}
			// Unity's GetComponent never creates a component, but on a placeholder this stub adds
			// one of the asked type when none is found, so later calls return that same instance.
			if (_placeholder && !type.IsAbstract && !type.IsInterface && typeof(Component).IsAssignableFrom(type)) {
				return Engine.AddComponent(this, type, true);
			}
			return null;
		}

		public T[] GetComponents<T>() {
			List<T> list = new List<T>();
			foreach (Component c in _components) {
				if (c is T && !c._destroyed) {
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		/// <summary>On a placeholder that finds none, answers as GetComponent does (the prefab's children's components).</summary>
		public T GetComponentInChildren<T>() {
			foreach (Component c in AllComponents(false)) {
				if (c is T) {
					return (T)(object)c;
				}
			}
			return _placeholder ? GetComponent<T>() : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			List<T> list = new List<T>();
			foreach (Component c in AllComponents(includeInactive)) {
				if (c is T) {
					list.Add((T)(object)c);
				}
			}
			return list.ToArray();
		}

		public T GetComponentInParent<T>() {
			for (Transform t = _transform; t != null; t = t._parent) {
				foreach (Component c in t._gameObject._components) {
					if (c is T && !c._destroyed) {
						return (T)(object)c;
					}
				}
			}
			return default(T);
		}

		/// <summary>Every component of this object and its descendants, depth first.</summary>
		internal IEnumerable<Component> AllComponents(bool includeInactive) {
			if (_destroyed || (!includeInactive && !_activeSelf)) {
				yield break;
			}
			foreach (Component c in _components.ToArray()) {
				if (!c._destroyed) {
					yield return c;
				}
			}
			foreach (Transform child in _transform._children.ToArray()) {
				foreach (Component c in child._gameObject.AllComponents(includeInactive)) {
					yield return c;
				}
			}
		}
	}

	public class Component : Object {
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }

		public override string name {
			get { return _gameObject.name; }
			set { _gameObject.name = value; }
		}

		public T GetComponent<T>() { return _gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return _gameObject.GetComponent(type); }
		public T[] GetComponents<T>() { return _gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public T GetComponentInParent<T>() { return _gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component {
		internal bool _enabled = true;

		public bool enabled {
			get { return _enabled; }
			set {
				if (value == _enabled) {
					return;
				}
				bool wasLive = isActiveAndEnabled;
				_enabled = value;
				Engine.EnabledChanged(this, wasLive);
			}
		}

		public bool isActiveAndEnabled { get { return _enabled && !_destroyed && _gameObject != null && _gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour {
		internal bool _awoken;
		internal bool _started;
		internal bool _onEnableCalled;

		public Coroutine StartCoroutine(IEnumerator routine) {
			return Engine.StartCoroutine(this, routine);
		}
	}

	public class Transform : Component, IEnumerable {
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent {
			get { return _parent; }
			set { SetParent(value); }
		}

		public int childCount { get { return _children.Count; } }
		public Transform root { get { return _parent == null ? this : _parent.root; } }

		public Transform GetChild(int index) {
			return _children[index];
		}

		/// <summary>
		/// Unity's SetParent keeps the world position by changing localPosition; this stub leaves
		/// localPosition as it was, so the world position moves with the new parent.
		/// </summary>
		public void SetParent(Transform parent) {
			if (_parent == parent) {
				return;
			}
			if (_parent != null) {
				_parent._children.Remove(this);
			} else {
				Engine.RemoveRoot(_gameObject);
			}
			_parent = parent;
			if (parent != null) {
				parent._children.Add(this);
			} else {
				Engine.AddRoot(_gameObject);
			}
		}

		/// <summary>
		/// Matches only direct children by exact name; Unity's Find also takes a path such as "a/b"
		/// and goes down through each part.
		/// </summary>
		public Transform Find(string name) {
			foreach (Transform child in _children) {
				if (child.name == name) {
					return child;
				}
			}
			return null;
		}

		/// <summary>World position: parents' offsets and scales, rotation left out (UI is flat).</summary>
		public Vector3 position {
			get {
				if (_parent == null) {
					return localPosition;
				}
				return _parent.position + Vector3.Scale(_parent.lossyScale, localPosition);
			}
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Vector3 lossyScale {
			get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
		}

		public Vector3 InverseTransformPoint(Vector3 position) {
			Vector3 d = position - this.position;
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
		}

		public Vector3 TransformPoint(Vector3 position) {
			return this.position + Vector3.Scale(lossyScale, position);
		}

		public IEnumerator GetEnumerator() {
			return _children.ToArray().GetEnumerator();
		}
	}
}
