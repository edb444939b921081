// Stand-in for the Unity player's services: Debug, Time, Application, Screen, SystemInfo, Input,
// PlayerPrefs (a JSON file in GAME_DATA_DIR), the inspector attributes, audio (prints what starts
// and stops), sprites and textures (blank placeholders), cameras, GUI, and Android JNI classes that
// stand in for the device.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public static class Debug {
		/// <summary>
		/// Always false here, while Unity reports true in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return false; } }

		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogWarning(object message) {
			Console.WriteLine("Warning: " + message);
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
		}

		public static void LogError(object message, Object context) {
			Console.WriteLine("Error: " + message + " [" + context + "]");
		}
	}

	public static class Time {
		public static float time { get { return Engine.time; } }
		public static float deltaTime { get { return Engine.deltaTime; } }
		public static float unscaledDeltaTime { get { return Engine.deltaTime; } }
		public static float realtimeSinceStartup { get { return Engine.time; } }
	}

	public static class Application {
		public static bool isPlaying { get { return true; } }

		/// <summary>The device's storage: GAME_DATA_DIR, default ./.gamedata.</summary>
		public static string persistentDataPath {
			get {
				string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				dir = Path.GetFullPath(string.IsNullOrEmpty(dir) ? ".gamedata" : dir);
				Directory.CreateDirectory(dir);
				return dir;
			}
		}

		public static void OpenURL(string url) {
			Console.WriteLine("OpenURL " + url);
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 720 by 1280 here, while Unity reports the real size of the screen or window.
		/// </summary>
		public static int width { get { return 720; } }
		public static int height { get { return 1280; } }
	}

	public static class SystemInfo {
		/// <summary>A stable id kept in GAME_DATA_DIR.</summary>
		public static string deviceUniqueIdentifier {
			get {
				string path = Path.Combine(Application.persistentDataPath, "device-id");
				if (!File.Exists(path)) {
					File.WriteAllText(path, Guid.NewGuid().ToString("N"));
				}
				return File.ReadAllText(path).Trim();
			}
		}
	}

	public enum KeyCode {
		None = 0,
		Escape = 27,
	}

	public static class Input {
		static KeyCode _pressed;
		static KeyCode _down;

		/// <summary>Stand-in only: the key reads as pressed down during the next frame.</summary>
		public static void PressKey(KeyCode key) {
			_pressed = key;
		}

		internal static void BeginFrame() {
			_down = _pressed;
			_pressed = KeyCode.None;
		}

		public static bool GetKeyDown(KeyCode key) {
			return key != KeyCode.None && _down == key;
		}
	}

	public static class PlayerPrefs {
		static Dictionary<string, JsonElement> _values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

		static Dictionary<string, JsonElement> Values {
			get {
				if (_values == null) {
					_values = File.Exists(FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
						: new Dictionary<string, JsonElement>();
				}
				return _values;
			}
		}

		internal static void Reload() {
			_values = null;
		}

		static void Set(string key, object value) {
			Values[key] = JsonSerializer.SerializeToElement(value);
		}

		public static int GetInt(string key, int defaultValue = 0) {
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.Number ? e.GetInt32() : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "") {
			JsonElement e;
			return Values.TryGetValue(key, out e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
		}

		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value); }

		/// <summary>
		/// Only this call writes prefs.json; Unity's PlayerPrefs are also saved when the
		/// application quits.
		/// </summary>
		public static void Save() {
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute {
	}

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) {
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute {
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute {
		public RequireComponent(Type requiredComponent) {
		}
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) {
		}
	}

	/// <summary>A blank placeholder asset: the game's art and sounds are missing.</summary>
	public class AudioClip : Object {
	}

	/// <summary>Plays nothing but prints when the clip starts or stops; a looping clip counts as playing until stopped.</summary>
	public class AudioSource : Behaviour {
		bool _playing;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		/// <summary>
		/// Unity reports a clip that does not loop as playing until it ends; here such a clip never
		/// reads as playing, even right after Play.
		/// </summary>
		public bool isPlaying { get { return _playing && loop; } }

		public void Play() {
			_playing = true;
			Debug.Log("[Audio] play " + clip.name);
		}

		public void Stop() {
			if (_playing) {
				Debug.Log("[Audio] stop " + clip.name);
			}
			_playing = false;
		}
	}

	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture {
		public Texture2D() : this(1, 1) {
		}

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			sprite.name = texture != null ? texture.name : null;
			return sprite;
		}
	}

	public class Camera : Behaviour {
		public Rect rect { get; set; }
		public float orthographicSize { get; set; }

		/// <summary>
		/// Returns the first Camera found, whatever its tag; Unity returns the first enabled camera
		/// tagged MainCamera.
		/// </summary>
		public static Camera main { get { return Object.FindObjectOfType<Camera>(); } }

		public Vector3 WorldToScreenPoint(Vector3 position) {
			// Returns the position unchanged, while Unity projects it through the camera into
			// pixel coordinates.
			return position;
		}
	}

	public enum TextAnchor {
		UpperLeft,
	}

	public class GUIStyleState {
		public Color textColor { get; set; }
	}

	public class GUIStyle {
		public GUIStyle() {
			normal = new GUIStyleState();
		}

		public GUIStyleState normal { get; set; }
		public TextAnchor alignment { get; set; }
		public int fontSize { get; set; }
	}

	public static class GUI {
		public static void Label(Rect position, string text, GUIStyle style) {
		}
	}

	/// <summary>Stands in for the Android device: calls print and return defaults.</summary>
	public class AndroidJavaObject : IDisposable {
		protected readonly string _name;

		public AndroidJavaObject(string className, params object[] args) {
			_name = className;
		}

		static T Answer<T>(string name) {
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(name) : default(T);
		}

		public void Call(string methodName, params object[] args) {
			Console.WriteLine("Android " + _name + "." + methodName + "(" + string.Join(", ", args) + ")");
		}

		public ReturnType Call<ReturnType>(string methodName, params object[] args) {
			Call(methodName, args);
			return Answer<ReturnType>(_name + "." + methodName);
		}

		public FieldType Get<FieldType>(string fieldName) {
			return Answer<FieldType>(_name + "." + fieldName);
		}

		public FieldType GetStatic<FieldType>(string fieldName) {
			return Answer<FieldType>(_name + "." + fieldName);
		}

		public void Dispose() {
		}
	}

	public class AndroidJavaClass : AndroidJavaObject {
		public AndroidJavaClass(string className) : base(className) {
		}
	}
}
