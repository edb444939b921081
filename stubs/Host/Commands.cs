// Stand-in for the Unity player's input and screen: the commands a person types to play the game
// (screen, click, type, call, back, pause, resume). Used by Program's loop and by the tests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Host {
	public static class Commands {
		const BindingFlags AnyInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>Runs one command other than wait and quit; returns what to print.</summary>
		public static string Execute(string line) {
			string[] words = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) {
				return "";
			}
			string arg = words.Length > 1 ? words[1].Trim() : "";
			switch (words[0]) {
				case "screen":
					return Screen();
				case "click":
					return Click(arg);
				case "call":
					string[] parts = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					return parts.Length == 2 ? Call(parts[0], parts[1]) : "usage: call TYPE METHOD";
				case "type":
					string[] typed = arg.Split(new[] { ' ' }, 2);
					return typed.Length == 2 ? TypeText(typed[0], typed[1]) : "usage: type NAME TEXT";
				case "back":
					Input.PressKey(KeyCode.Escape);
					return "";
				case "pause":
					Engine.Pause(true);
					return "";
				case "resume":
					Engine.Pause(false);
					return "";
				default:
					return "commands: screen, click NAME|A/B/NAME[#N], type NAME TEXT, call TYPE METHOD, wait SECONDS, back, pause, resume, quit";
			}
		}

		/// <summary>The open scenes and pop-ups, bottom first (by their panel depth).</summary>
		public static List<GameObject> OpenRoots() {
			List<GameObject> roots = new List<GameObject>();
			foreach (GameObject root in Engine.Roots) {
				if (!root.activeSelf) {
					continue;
				}
				PopUp popup = root.GetComponents<PopUp>().FirstOrDefault();
				if (root.GetComponents<GameScene>().Length > 0 || (popup != null && !popup.hideStarted)) {
					roots.Add(root);
				}
			}
			return roots.OrderBy(r => Depth(r)).ToList();
		}

		static int Depth(GameObject root) {
			UIPanel panel = root.GetComponents<UIPanel>().FirstOrDefault();
			return panel != null ? panel.depth : 0;
		}

		public static GameObject TopMost() {
			List<GameObject> roots = OpenRoots();
			return roots.Count > 0 ? roots[roots.Count - 1] : null;
		}

		// MARK: - screen

		public static string Screen() {
			StringBuilder text = new StringBuilder();
			foreach (GameObject root in OpenRoots()) {
				Print(root, 0, text);
			}
			return text.Length == 0 ? "(nothing open yet)" : text.ToString().TrimEnd();
		}

		static void Print(GameObject go, int indent, StringBuilder text) {
			if (!go.activeSelf) {
				return;
			}
			StringBuilder children = new StringBuilder();
			foreach (Transform child in go.transform) {
				Print(child.gameObject, indent + 1, children);
			}
			string info = Describe(go);
			if (info.Length > 0 || children.Length > 0 || indent == 0) {
				text.Append(new string(' ', indent * 2)).Append(go.name).Append(info).Append('\n');
				text.Append(children);
			}
		}

		static string Describe(GameObject go) {
			StringBuilder info = new StringBuilder();
			UILabel label = go.GetComponents<UILabel>().FirstOrDefault();
			if (label != null && !string.IsNullOrEmpty(label.text)) {
				info.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
			}
			UIToggle toggle = go.GetComponents<UIToggle>().FirstOrDefault();
			if (toggle != null) {
				info.Append(toggle.value ? " [x]" : " [ ]");
			}
			if (IsClickable(go)) {
				string why = Refusal(go);
				info.Append(why == null ? " [button]" : " [button, " + why + "]");
			}
			return info.ToString();
		}

		static bool IsClickable(GameObject go) {
			foreach (Component c in go.GetComponents<Component>()) {
				if (c is UIButton || c is UIToggle || FindHandler(c, "OnClick", false) != null || FindHandler(c, "onClick", true) != null) {
					return true;
				}
			}
			return false;
		}

		/// <summary>Why a click on the object would not reach it, or null.</summary>
		static string Refusal(GameObject go) {
			if (go.layer == BlockGUI.IgnoreRaycastLayer) {
				return "blocked";
			}
			foreach (UIButton button in go.GetComponents<UIButton>()) {
				if (!button.isEnabled) {
					return "disabled";
				}
			}
			return null;
		}

		// MARK: - click

		public static GameObject Find(string path) {
			int nth = 1;
			int hash = path.LastIndexOf('#');
			if (hash > 0 && int.TryParse(path.Substring(hash + 1), out nth)) {
				path = path.Substring(0, hash);
			}
			string[] names = path.Split('/');
			List<GameObject> roots = OpenRoots();
			for (int i = roots.Count - 1; i >= 0; i--) {
				foreach (Transform t in roots[i].GetComponentsInChildren<Transform>()) {
					if (Matches(t, names) && --nth == 0) {
						return t.gameObject;
					}
				}
			}
			return null;
		}

		static bool Matches(Transform t, string[] names) {
			for (int i = names.Length - 1; i >= 0; i--) {
				if (t == null || t.name != names[i]) {
					return false;
				}
				t = t.parent;
			}
			return true;
		}

		/// <summary>
		/// A click here finds the object by its name path and calls its handlers through
		/// reflection. In a Unity player with NGUI, a click goes to the collider that the pointer's
		/// raycast hits first, so here an object covered by another is still reached unless it sits
		/// on the ignore-raycast layer or its button is disabled.
		/// </summary>
		public static string Click(string path) {
			GameObject go = Find(path);
			if (go == null) {
				return "no active object " + path + " in the open scenes and pop-ups";
			}
			string why = Refusal(go);
			if (why != null) {
				return path + " is " + why;
			}
			UIToggle toggle = go.GetComponents<UIToggle>().FirstOrDefault();
			bool before = toggle != null && toggle.value;
			foreach (Component c in go.GetComponents<Component>()) {
				Invoke(c, FindHandler(c, "OnClick", false));
				Invoke(c, FindHandler(c, "onClick", true));
			}
			if (toggle != null && toggle.value != before) {
				// NGUI hands the change to the handler the scene wired: the nearest one up the parents
				for (Transform t = go.transform; t != null; t = t.parent) {
					Component[] wired = t.GetComponents<Component>().Where(c => FindHandler(c, "onChange", true) != null).ToArray();
					foreach (Component c in wired) {
						Invoke(c, FindHandler(c, "onChange", true));
					}
					if (wired.Length > 0) {
						break;
					}
				}
			}
			return "";
		}

		static MethodInfo FindHandler(Component c, string name, bool publicOnly) {
			MethodInfo m = c.GetType().GetMethod(name, publicOnly ? BindingFlags.Instance | BindingFlags.Public : AnyInstance, null, Type.EmptyTypes, null);
			return m;
		}

		static void Invoke(object target, MethodInfo m) {
			if (m == null) {
				return;
			}
			try {
				m.Invoke(target, null);
			} catch (TargetInvocationException e) {
				Engine.ReportError(e.InnerException);
			}
		}

		// MARK: - type

		/// <summary>Types the text into the active text field NAME, as a person would before its handler runs.</summary>
		public static string TypeText(string path, string text) {
			GameObject go = Find(path);
			UIInput input = go == null ? null : go.GetComponents<UIInput>().FirstOrDefault();
			if (input == null) {
				return "no active text field " + path + " in the open scenes and pop-ups";
			}
			input.value = text;
			return "";
		}

		// MARK: - call

		public static string Call(string typeName, string method) {
			Type type = Engine.FindType(typeName);
			if (type == null) {
				return "no type " + typeName;
			}
			Component target = null;
			int depth = int.MinValue;
			foreach (GameObject root in Engine.Roots) {
				foreach (Component c in root.GetComponentsInChildren<Component>()) {
					if (type.IsInstanceOfType(c) && Depth(root) >= depth) {
						target = c;
						depth = Depth(root);
					}
				}
			}
			if (target == null) {
				return "no active " + typeName;
			}
			MethodInfo m = type.GetMethod(method, BindingFlags.Instance | BindingFlags.Public, null, Type.EmptyTypes, null);
			if (m == null) {
				return typeName + " has no public " + method + "()";
			}
			Invoke(target, m);
			return "";
		}
	}
}
