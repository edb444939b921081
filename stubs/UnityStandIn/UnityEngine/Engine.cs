// Stand-in for the Unity player loop (stand-in-only API, not part of Unity): the clock, frames,
// lifecycle messages called by reflection, coroutines, deferred destruction, additive scene loading
// from scenes.txt, the filling of serialized fields and placeholders for missing scene content.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine {
	public static class Engine {
		const int MaxFillDepth = 5;
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		static readonly List<GameObject> _roots = new List<GameObject>();
		static readonly List<Coroutine> _coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> _destroyQueue = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> _posted = new List<Action>();
		static readonly List<KeyValuePair<string, AsyncOperation>> _sceneQueue = new List<KeyValuePair<string, AsyncOperation>>();
		static readonly Dictionary<string, MethodInfo> _messages = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, Type> _types = new Dictionary<string, Type>();
		static Dictionary<string, string[]> _scenes;
		static List<Component> _pendingAwake;

		static float _time;
		static float _deltaTime;
		static int _frame;

		/// <summary>Exceptions thrown by the game's callbacks (Unity logs them and goes on).</summary>
		public static readonly List<string> Errors = new List<string>();

		public static float time { get { return _time; } }
		public static float deltaTime { get { return _deltaTime; } }
		public static IList<GameObject> Roots { get { return _roots.ToArray(); } }

		// MARK: - Frames

		public static void Step(float dt) {
			_frame++;
			_deltaTime = dt;
			_time += dt;
			Input.BeginFrame();

			List<KeyValuePair<string, AsyncOperation>> scenes = new List<KeyValuePair<string, AsyncOperation>>(_sceneQueue);
			_sceneQueue.Clear();
			foreach (KeyValuePair<string, AsyncOperation> scene in scenes) {
				LoadSceneNow(scene.Key);
				scene.Value.isDone = true;
			}

			Action[] posted = _posted.ToArray();
			_posted.Clear();
			foreach (Action action in posted) {
				Guard(action);
			}

			List<MonoBehaviour> live = LiveBehaviours();
			foreach (MonoBehaviour b in live) {
				if (!b._started && b.isActiveAndEnabled) {
					b._started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in live) {
				if (b._started && b.isActiveAndEnabled) {
					Send(b, "Update");
				}
			}
			foreach (Coroutine co in _coroutines.ToArray()) {
				ResumeIfReady(co);
			}
			_coroutines.RemoveAll(co => co.isDone);
			foreach (MonoBehaviour b in LiveBehaviours()) {
				if (b._started && b.isActiveAndEnabled) {
					Send(b, "LateUpdate");
				}
			}

			foreach (KeyValuePair<Object, float> entry in _destroyQueue.ToArray()) {
				if (entry.Value <= _time) {
					_destroyQueue.Remove(entry);
					DestroyNow(entry.Key);
				}
			}
		}

		/// <summary>Steps frames for that much game time; while a WWW is under way the clock waits for it.</summary>
		public static void RunFor(float seconds, float dt = 1f / 30f) {
			RunUntil(() => false, seconds, dt);
		}

		/// <summary>Steps frames until the condition holds; false when maxSeconds of game time pass first.
		/// While a WWW is under way the clock waits for it in real time, as a device would seem to.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds = 10f, float dt = 1f / 30f) {
			float t = 0;
			while (!condition()) {
				if (t >= maxSeconds - dt / 2) {
					return false;
				}
				if (RealWaitNeeded()) {
					System.Threading.Thread.Sleep(1);
					continue;
				}
				Step(dt);
				t += dt;
			}
			return true;
		}

		static bool RealWaitNeeded() {
			foreach (Coroutine co in _coroutines) {
				if (co._waitFor is WWW && !((WWW)co._waitFor).isDone) {
					return true;
				}
			}
			return false;
		}

		/// <summary>Runs the action at the start of the next frame, on the game's thread.</summary>
		public static void Post(Action action) {
			lock (_posted) {
				_posted.Add(action);
			}
		}

		public static void Pause(bool paused) {
			foreach (MonoBehaviour b in LiveBehaviours()) {
				Send(b, "OnApplicationPause", paused);
			}
		}

		/// <summary>Destroys every object at once and sets the clock back (for a fresh run in one process).</summary>
		public static void Reset() {
			foreach (GameObject root in _roots.ToArray()) {
				MarkDestroyed(root);
			}
			_roots.Clear();
			_coroutines.Clear();
			_destroyQueue.Clear();
			_posted.Clear();
			_sceneQueue.Clear();
			_scenes = null;
			_pendingAwake = null;
			Errors.Clear();
			_time = 0;
			_deltaTime = 0;
			_frame = 0;
			PlayerPrefs.Reload();
		}

		internal static void AddRoot(GameObject go) {
			if (!_roots.Contains(go)) {
				_roots.Add(go);
			}
		}

		internal static void RemoveRoot(GameObject go) {
			_roots.Remove(go);
		}

		static List<MonoBehaviour> LiveBehaviours() {
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject root in _roots.ToArray()) {
				foreach (Component c in root.AllComponents(false)) {
					MonoBehaviour b = c as MonoBehaviour;
					if (b != null && b._enabled && b._awoken) {
						list.Add(b);
					}
				}
			}
			return list;
		}

		// MARK: - Messages

		static MethodInfo FindMessage(Type type, string name) {
			string key = type.FullName + "." + name;
			MethodInfo found;
			if (_messages.TryGetValue(key, out found)) {
				return found;
			}
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				foreach (MethodInfo m in t.GetMethods(AnyInstance | BindingFlags.DeclaredOnly)) {
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract) {
						found = m;
						break;
					}
				}
				if (found != null) {
					break;
				}
			}
			_messages[key] = found;
			return found;
		}

		internal static void Send(MonoBehaviour b, string message, params object[] args) {
			MethodInfo m = FindMessage(b.GetType(), message);
			if (m == null || m.GetParameters().Length != args.Length) {
				return;
			}
			try {
				object result = m.Invoke(b, args);
				if (result is IEnumerator) {
					StartCoroutine(b, (IEnumerator)result);
				}
			} catch (TargetInvocationException e) {
				ReportError(e.InnerException);
			}
		}

		static void Guard(Action action) {
			try {
				action();
			} catch (Exception e) {
				ReportError(e);
			}
		}

		public static void ReportError(Exception e) {
			string text = e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace;
			Errors.Add(text);
			Console.WriteLine("Exception " + text);
		}

		// MARK: - Components and activation

		/// <summary>Adds the component; with fill, its serialized fields are filled, depth counting the
		/// levels of placeholders made so far by the fill under way (0 when it starts here: a placeholder
		/// asked for a component on demand fills it as a prefab of its own).</summary>
		internal static Component AddComponent(GameObject go, Type type, bool fill, int depth = 0) {
			Component c = (Component)Activator.CreateInstance(type, true);
			c._gameObject = go;
			go._components.Add(c);
			bool outer = _pendingAwake == null;
			if (outer) {
				_pendingAwake = new List<Component>();
			}
			_pendingAwake.Add(c);
			if (fill) {
				Fill(c, depth);
			}
			if (outer) {
				AwakePending();
			}
			return c;
		}

		static void AwakePending() {
			List<Component> pending = _pendingAwake;
			_pendingAwake = null;
			for (int i = pending.Count - 1; i >= 0; i--) {
				MonoBehaviour b = pending[i] as MonoBehaviour;
				if (b != null && !b._destroyed && b._gameObject.activeInHierarchy) {
					Wake(b);
				}
			}
		}

		static void Wake(MonoBehaviour b) {
			if (!b._awoken) {
				b._awoken = true;
				Send(b, "Awake");
			}
			if (b._enabled && !b._onEnableCalled && !b._destroyed && b._gameObject.activeInHierarchy) {
				b._onEnableCalled = true;
				Send(b, "OnEnable");
			}
		}

		internal static void Activate(GameObject go) {
			if (!go.activeInHierarchy) {
				return;
			}
			foreach (Component c in go.AllComponents(false).ToList()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b._destroyed && b._gameObject.activeInHierarchy) {
					Wake(b);
				}
			}
		}

		internal static void Deactivate(GameObject go) {
			if (!go.activeInHierarchy) {
				return;
			}
			foreach (Component c in go.AllComponents(false).ToList()) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b._onEnableCalled) {
					b._onEnableCalled = false;
					StopCoroutines(b);
					Send(b, "OnDisable");
				}
			}
		}

		internal static void EnabledChanged(Behaviour behaviour, bool wasLive) {
			MonoBehaviour b = behaviour as MonoBehaviour;
			if (b == null) {
				return;
			}
			if (b.isActiveAndEnabled && b._awoken && !b._onEnableCalled) {
				b._onEnableCalled = true;
				Send(b, "OnEnable");
			} else if (wasLive && b._onEnableCalled) {
				b._onEnableCalled = false;
				Send(b, "OnDisable");
			}
		}

		// MARK: - Destruction

		internal static void QueueDestroy(Object obj, float t) {
			_destroyQueue.Add(new KeyValuePair<Object, float>(obj, _time + t));
		}

		static void DestroyNow(Object obj) {
			if (obj._destroyed) {
				return;
			}
			GameObject go = obj as GameObject;
			Component comp = obj as Component;
			List<Component> all = go != null ? go.AllComponents(true).ToList() : new List<Component> { comp };
			foreach (Component c in all) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b._onEnableCalled) {
					b._onEnableCalled = false;
					Send(b, "OnDisable");
				}
			}
			foreach (Component c in all) {
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null) {
					StopCoroutines(b);
					if (b._awoken) {
						Send(b, "OnDestroy");
					}
				}
			}
			if (go != null) {
				MarkDestroyed(go);
				go.transform.SetParent(null);
				_roots.Remove(go);
			} else if (!(comp is Transform)) {
				comp._destroyed = true;
				comp._gameObject._components.Remove(comp);
			}
		}

		static void MarkDestroyed(GameObject go) {
			go._destroyed = true;
			foreach (Component c in go._components) {
				c._destroyed = true;
			}
			foreach (Transform child in go.transform._children) {
				MarkDestroyed(child._gameObject);
			}
		}

		// MARK: - Coroutines

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
			Coroutine co = new Coroutine(owner, routine);
			_coroutines.Add(co);
			Advance(co);
			return co;
		}

		internal static void StopCoroutines(MonoBehaviour owner) {
			foreach (Coroutine co in _coroutines) {
				if (co._owner == owner) {
					co.isDone = true;
				}
			}
		}

		static void ResumeIfReady(Coroutine co) {
			if (co.isDone) {
				return;
			}
			if (co._owner == null || !co._owner._gameObject.activeInHierarchy) {
				co.isDone = true;
				return;
			}
			object wait = co._waitFor;
			bool ready;
			if (wait is WaitForSeconds) {
				ready = _time >= co._resumeTime;
			} else if (wait is Coroutine) {
				ready = ((Coroutine)wait).isDone;
			} else if (wait is AsyncOperation) {
				ready = ((AsyncOperation)wait).isDone;
			} else if (wait is CustomYieldInstruction) {
				ready = !((CustomYieldInstruction)wait).keepWaiting;
			} else {
				ready = _frame >= co._resumeFrame;
			}
			if (ready) {
				Advance(co);
			}
		}

		static void Advance(Coroutine co) {
			while (co._stack.Count > 0) {
				IEnumerator top = co._stack.Peek();
				bool more;
				try {
					more = top.MoveNext();
				} catch (Exception e) {
					ReportError(e);
					co.isDone = true;
					return;
				}
				if (!more) {
					co._stack.Pop();
					continue;
				}
				object current = top.Current;
				if (current is IEnumerator && !(current is CustomYieldInstruction)) {
					co._stack.Push((IEnumerator)current);
					continue;
				}
				co._waitFor = current;
				co._resumeFrame = _frame + 1;
				if (current is WaitForSeconds) {
					co._resumeTime = _time + ((WaitForSeconds)current).seconds;
				}
				return;
			}
			co.isDone = true;
		}

		// MARK: - Scenes

		internal static void QueueScene(string name, AsyncOperation operation) {
			_sceneQueue.Add(new KeyValuePair<string, AsyncOperation>(name, operation));
		}

		static Dictionary<string, string[]> Scenes {
			get {
				if (_scenes == null) {
					_scenes = new Dictionary<string, string[]>();
					string path = Path.Combine(AppContext.BaseDirectory, "scenes.txt");
					foreach (string line in File.ReadAllLines(path)) {
						string[] parts = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
						if (parts.Length >= 2 && !parts[0].StartsWith("#")) {
							_scenes[parts[0]] = parts;
						}
					}
				}
				return _scenes;
			}
		}

		/// <summary>
		/// Scenes are built here from their scenes.txt line rather than from scene assets. The
		/// first word is the scene name and the second is the script type added to a new root
		/// object. Each later word either sets a field ("a.b=v") or adds a script ("a.b+Script"). A
		/// word that holds both '+' and '=' is taken as a script when the '+' comes first.
		/// </summary>
		static void LoadSceneNow(string name) {
			string[] def;
			if (!Scenes.TryGetValue(name, out def)) {
				Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not in scenes.txt");
				return;
			}
			Type type = FindType(def[1]);
			if (type == null) {
				Debug.LogError("Scene '" + name + "': no script " + def[1]);
				return;
			}
			_pendingAwake = new List<Component>();
			GameObject root = new GameObject(name);
			root._placeholder = true;
			Component script = AddComponent(root, type, true);
			for (int i = 2; i < def.Length; i++) {
				int eq = def[i].IndexOf('=');
				int plus = def[i].IndexOf('+');
				if (plus >= 0 && (eq < 0 || plus < eq)) {
					AddScript(script, def[i]);
				} else if (eq > 0) {
					Assign(script, def[i].Substring(0, eq).Split('.'), def[i].Substring(eq + 1));
				}
			}
			AwakePending();
		}

		public static Type FindType(string name) {
			Type type;
			if (_types.TryGetValue(name, out type)) {
				return type;
			}
			Assembly entry = Assembly.GetEntryAssembly();
			if (entry != null) {
				foreach (AssemblyName reference in entry.GetReferencedAssemblies()) {
					Assembly.Load(reference);
				}
			}
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
				type = a.GetType(name);
				if (type != null) {
					break;
				}
			}
			_types[name] = type;
			return type;
		}

		// MARK: - Serialized fields

		static int Depth(GameObject go) {
			int depth = 0;
			for (Transform t = go.transform._parent; t != null; t = t._parent) {
				depth++;
			}
			return depth;
		}

		internal static bool IsSerialized(FieldInfo f) {
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) {
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false);
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(AnyInstance | BindingFlags.DeclaredOnly)) {
					if (IsSerialized(f)) {
						yield return f;
					}
				}
			}
		}

		static bool IsAsset(Type t) {
			return t == typeof(Sprite) || t == typeof(Texture2D) || t == typeof(Texture) || t == typeof(AudioClip);
		}

		static bool IsPlainSerializable(Type t) {
			return t.IsClass && t != typeof(string) && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& (t.IsDefined(typeof(SerializableAttribute), false) || typeof(Events.UnityEventBase).IsAssignableFrom(t));
		}

		static Type ElementType(Type t) {
			if (t.IsArray) {
				return t.GetElementType();
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				return t.GetGenericArguments()[0];
			}
			return null;
		}

		/// <summary>Fills the null serialized fields of a component or serializable object as its scene would.</summary>
		static void Fill(object target, int depth, GameObject owner = null) {
			if (owner == null) {
				owner = ((Component)target).gameObject;
			}
			foreach (FieldInfo f in SerializedFields(target.GetType())) {
				object value = f.GetValue(target);
				Type ft = f.FieldType;
				Type et = ElementType(ft);
				if (et != null) {
					if (value == null || ((IList)value).Count == 0) {
						bool blank = IsAsset(et) || et == typeof(Color);
						if (value == null || blank) {
							f.SetValue(target, MakeList(ft, et, blank ? 16 : 0, f.Name, owner, depth));
						}
					}
				} else if (value == null) {
					object made = Make(ft, f.Name, owner, depth);
					if (made != null) {
						f.SetValue(target, made);
					}
				}
			}
		}

		static object Make(Type ft, string name, GameObject owner, int depth) {
			if (IsAsset(ft)) {
				Object asset = (Object)Activator.CreateInstance(ft, true);
				asset.name = name;
				return asset;
			}
			if (ft == typeof(GameObject) || ft == typeof(Transform)) {
				if (depth >= MaxFillDepth) {
					return null;
				}
				GameObject child = Child(owner, name);
				return ft == typeof(GameObject) ? (object)child : child.transform;
			}
			if (typeof(Component).IsAssignableFrom(ft)) {
				if (ft.Assembly != typeof(Engine).Assembly) {
					for (Transform t = owner.transform; t != null; t = t._parent) {
						foreach (Component c in t._gameObject._components) {
							if (ft.IsInstanceOfType(c)) {
								return c;
							}
						}
					}
				}
				if (ft.IsAbstract || depth >= MaxFillDepth) {
					return null;
				}
				return AddComponent(Child(owner, name), ft, true, depth + 1);
			}
			if (IsPlainSerializable(ft)) {
				object obj = ft.GetConstructor(Type.EmptyTypes) != null ? Activator.CreateInstance(ft) : RuntimeHelpers.GetUninitializedObject(ft);
				Fill(obj, depth, owner);
				return obj;
			}
			return null;
		}

		static GameObject Child(GameObject owner, string name) {
			GameObject child = new GameObject(name);
			child._placeholder = true;
			child.transform.SetParent(owner.transform);
			return child;
		}

		static object MakeList(Type listType, Type et, int count, string name, GameObject owner, int depth) {
			List<object> items = new List<object>();
			for (int i = 0; i < count; i++) {
				items.Add(et == typeof(Color) ? (object)Color.white : Make(et, name + "[" + i + "]", owner, depth));
			}
			return MakeList(listType, et, items);
		}

		/// <summary>Sets a scenes.txt value: a number, bool, string or enum, or the length of a list;
		/// "@a.b,c" makes the field point at objects the scene already holds (as a scene's references do).</summary>
		static void Assign(Component root, string[] path, string value) {
			object target = root;
			GameObject owner = root.gameObject;
			for (int i = 0; i < path.Length - 1; i++) {
				target = Step(target, path[i]);
				if (target == null) {
					Debug.LogError("scenes.txt: nothing at " + string.Join(".", path, 0, i + 1) + " in " + root.name);
					return;
				}
				if (target is Component) {
					owner = ((Component)target).gameObject;
				}
			}
			target = Holder(target, path[path.Length - 1]);
			FieldInfo f = FindField(target.GetType(), path[path.Length - 1]);
			if (f == null) {
				Debug.LogError("scenes.txt: no field " + string.Join(".", path) + " in " + root.name);
				return;
			}
			Type ft = f.FieldType;
			Type et = ElementType(ft);
			if (value.StartsWith("@")) {
				List<object> found = new List<object>();
				foreach (string source in value.Substring(1).Split(',')) {
					object item = root;
					foreach (string name in source.Split('.')) {
						item = item == null ? null : Step(item, name);
					}
					if (item is IList && et != null) {
						foreach (object element in (IList)item) {
							found.Add(As(element, et));
						}
					} else {
						found.Add(As(item, et ?? ft));
					}
				}
				Component stale = f.GetValue(target) as Component;
				f.SetValue(target, et != null ? MakeList(ft, et, found) : found[0]);
				if (stale != null && stale != found[0] && stale.gameObject.name == f.Name && stale.transform.parent == owner.transform) {
					// the blank the field was filled with gives way to the object it points at
					Object.Destroy(stale.gameObject);
				}
			} else if (et != null) {
				f.SetValue(target, MakeList(ft, et, int.Parse(value), f.Name, owner, Depth(owner)));
			} else if (ft.IsEnum) {
				f.SetValue(target, Enum.Parse(ft, value));
			} else {
				f.SetValue(target, Convert.ChangeType(value, ft, CultureInfo.InvariantCulture));
			}
		}

		/// <summary>"a.b+Script": a script the scene holds on the object at a.b (the root when empty) that no
		/// field points at, e.g. a label's auto-update script; a last name that is no field names a new child
		/// object. "a+Script.f=v" also sets a field of the added script; a script in a namespace is named in
		/// full ("a+Name.Space.Script"), with no field set.</summary>
		static void AddScript(Component root, string entry) {
			int plus = entry.IndexOf('+');
			object target = root;
			if (plus > 0) {
				string[] path = entry.Substring(0, plus).Split('.');
				for (int i = 0; i < path.Length && target != null; i++) {
					object next = Step(target, path[i]);
					if (next == null && i == path.Length - 1 && target is Component) {
						Transform found = ((Component)target).transform.Find(path[i]);
						next = found != null ? found.gameObject : Child(((Component)target).gameObject, path[i]);
					}
					target = next;
				}
			}
			string rest = entry.Substring(plus + 1);
			string[] script = rest.Contains('=') ? rest.Split(new[] { '.' }, 2) : new[] { rest };
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			Type type = FindType(script[0]);
			if (go == null || type == null) {
				Debug.LogError("scenes.txt: cannot add " + entry + " in " + root.name);
				return;
			}
			Component added = AddComponent(go, type, true, Depth(go));
			int eq = script.Length > 1 ? script[1].IndexOf('=') : -1;
			if (eq > 0) {
				Assign(added, script[1].Substring(0, eq).Split('.'), script[1].Substring(eq + 1));
			}
		}

		static object Step(object target, string name) {
			int index;
			if (target is IList && int.TryParse(name, out index)) {
				IList list = (IList)target;
				return index < list.Count ? list[index] : null;
			}
			target = Holder(target, name);
			FieldInfo f = FindField(target.GetType(), name);
			if (f == null && target is Component) {
				Transform child = ((Component)target).transform.Find(name);
				return child == null ? null : child.GetComponents<MonoBehaviour>().FirstOrDefault();
			}
			return f == null ? null : f.GetValue(target);
		}

		/// <summary>What holds the named field: the object, or else another script on its game object.</summary>
		static object Holder(object target, string name) {
			if (FindField(target.GetType(), name) == null && target is Component) {
				foreach (MonoBehaviour b in ((Component)target).GetComponents<MonoBehaviour>()) {
					if (FindField(b.GetType(), name) != null) {
						return b;
					}
				}
			}
			return target;
		}

		/// <summary>The object, or the component of the wanted type on its game object.</summary>
		static object As(object item, Type type) {
			if (item == null || type.IsInstanceOfType(item)) {
				return item;
			}
			GameObject go = item is Component ? ((Component)item).gameObject : item as GameObject;
			if (go == null) {
				return null;
			}
			return type == typeof(GameObject) ? go : (object)go.GetComponent(type);
		}

		static object MakeList(Type listType, Type et, List<object> found) {
			IList items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(et));
			foreach (object item in found) {
				items.Add(item);
			}
			if (!listType.IsArray) {
				return items;
			}
			Array array = Array.CreateInstance(et, items.Count);
			items.CopyTo(array, 0);
			return array;
		}

		static FieldInfo FindField(Type type, string name) {
			for (Type t = type; t != null; t = t.BaseType) {
				FieldInfo f = t.GetField(name, AnyInstance | BindingFlags.DeclaredOnly);
				if (f != null) {
					return f;
				}
			}
			return null;
		}

		// MARK: - Cloning (Instantiate, NGUITools.AddChild)

		internal static Object Clone(Object original, Transform parent) {
			GameObject source = original is Component ? ((Component)original).gameObject : (GameObject)original;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> pairs = new List<Component>();
			bool outer = _pendingAwake == null;
			if (outer) {
				_pendingAwake = new List<Component>();
			}
			GameObject copy = CloneTree(source, parent, map, pairs);
			foreach (Component c in pairs) {
				Component made = (Component)map[c];
				foreach (FieldInfo f in SerializedFields(c.GetType())) {
					// UnityEvent fields are not copied, so the clone keeps only the listeners its
					// own constructor and field initializers gave it. Unity's Instantiate copies
					// the persistent listeners set in the inspector.
					if (!typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType)) {
						f.SetValue(made, CopyValue(f.GetValue(c), map));
					}
				}
			}
			if (outer) {
				AwakePending();
			}
			return original is Component ? map[original] : copy;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> pairs) {
			// Each copied object keeps the source's name. Unity's Instantiate instead names the
			// copied root after the original with "(Clone)" appended.
			GameObject go = new GameObject(source.name);
			go._activeSelf = source._activeSelf;
			go._placeholder = source._placeholder;
			go.layer = source.layer;
			go.transform.SetParent(parent);
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localScale = source.transform.localScale;
			go.transform.localEulerAngles = source.transform.localEulerAngles;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source._components) {
				if (c is Transform || c._destroyed) {
					continue;
				}
				Component made = (Component)Activator.CreateInstance(c.GetType(), true);
				made._gameObject = go;
				Behaviour b = made as Behaviour;
				if (b != null) {
					b._enabled = ((Behaviour)c)._enabled;
				}
				go._components.Add(made);
				_pendingAwake.Add(made);
				map[c] = made;
				pairs.Add(c);
			}
			foreach (Transform child in source.transform._children.ToArray()) {
				CloneTree(child._gameObject, go.transform, map, pairs);
			}
			return go;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map) {
			if (value == null) {
				return null;
			}
			Object obj = value as Object;
			if (obj != null) {
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Type t = value.GetType();
			Type et = ElementType(t);
			if (et != null) {
				IList source = (IList)value;
				IList items = t.IsArray ? (IList)Array.CreateInstance(et, source.Count) : (IList)Activator.CreateInstance(t);
				for (int i = 0; i < source.Count; i++) {
					if (t.IsArray) {
						items[i] = CopyValue(source[i], map);
					} else {
						items.Add(CopyValue(source[i], map));
					}
				}
				return items;
			}
			if (IsPlainSerializable(t) && !typeof(Events.UnityEventBase).IsAssignableFrom(t)) {
				object copy = RuntimeHelpers.GetUninitializedObject(t);
				foreach (FieldInfo f in t.GetFields(AnyInstance)) {
					f.SetValue(copy, CopyValue(f.GetValue(value), map));
				}
				return copy;
			}
			return value;
		}
	}

	public class YieldInstruction {
	}

	/// <summary>
	/// Unity's Coroutine exposes no members. This one also exposes isDone, which the engine sets
	/// when its iterator stack runs out, when its owner is stopped, destroyed or inactive, or when
	/// an iterator throws.
	/// </summary>
	public sealed class Coroutine : YieldInstruction {
		internal readonly MonoBehaviour _owner;
		internal readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
		internal object _waitFor;
		internal int _resumeFrame;
		internal float _resumeTime;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			_owner = owner;
			_stack.Push(routine);
		}

		public bool isDone { get; internal set; }
	}

	/// <summary>
	/// Unity's WaitForSeconds keeps its duration internal. Here it is a public field, read when the
	/// coroutine yields to fix its resume time.
	/// </summary>
	public sealed class WaitForSeconds : YieldInstruction {
		public readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public abstract class CustomYieldInstruction : IEnumerator {
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	/// <summary>
	/// Only isDone is kept, and Step sets it when it handles the queued scene. Unity's
	/// AsyncOperation also has progress, priority, allowSceneActivation and a completed event.
	/// </summary>
	public class AsyncOperation : YieldInstruction {
		public bool isDone { get; internal set; }
	}
}
