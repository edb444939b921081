// The test harness: one fresh run of the game in this process. It resets the engine stand-in and
// every static of the game and the stand-ins, gives the "device" its own storage, starts the game
// server stand-in in-process, and drives frames and the Host's commands as a player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests {
	public sealed class World : IDisposable {
		public readonly GameServer.Server Server;
		readonly string _dir;
		readonly bool _ownServer;

		public World(GameServer.Server server = null) {
			_dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			_ownServer = server == null;
			Server = server ?? GameServer.Server.Start(0);
			Environment.SetEnvironmentVariable("GAME_API_URL", Server.Url);
			Environment.SetEnvironmentVariable("FB_SHARED_DIR", Path.Combine(_dir, "fb-shared"));
			Device("device1");
		}

		/// <summary>Switches to another device (its own storage and Facebook user): a fresh process, same server.</summary>
		public void Device(string name, string fbUserId = null, string fbUserName = null, string fbFriendsJson = null) {
			string data = Path.Combine(_dir, name);
			Directory.CreateDirectory(data);
			Environment.SetEnvironmentVariable("GAME_DATA_DIR", data);
			Environment.SetEnvironmentVariable("FB_USER_ID", fbUserId);
			Environment.SetEnvironmentVariable("FB_USER_NAME", fbUserName);
			string friends = null;
			if (fbFriendsJson != null) {
				friends = Path.Combine(data, "friends.json");
				File.WriteAllText(friends, fbFriendsJson);
			}
			Environment.SetEnvironmentVariable("FB_FRIENDS", friends);
			Restart();
		}

		/// <summary>Ends the running game as if the process stopped; storage and server stay.</summary>
		public void Restart() {
			Engine.Reset();
			foreach (KeyValuePair<FieldInfo, object> entry in _initial) {
				FieldInfo f = entry.Key;
				if (!f.IsInitOnly) {
					f.SetValue(null, Fresh(entry.Value));
				} else if (f.GetValue(null) is IList && !(f.GetValue(null) is Array)) {
					IList list = (IList)f.GetValue(null);
					list.Clear();
					foreach (object item in (IList)entry.Value) {
						list.Add(item);
					}
				} else if (f.GetValue(null) is IDictionary) {
					IDictionary map = (IDictionary)f.GetValue(null);
					map.Clear();
					foreach (DictionaryEntry item in (IDictionary)entry.Value) {
						map.Add(item.Key, item.Value);
					}
				}
			}
		}

		/// <summary>Every static field of the game and the stand-ins as its initializer left it
		/// (.NET cannot run a static constructor twice, so a restart puts these values back).</summary>
		static readonly Dictionary<FieldInfo, object> _initial = Snapshot();

		static Dictionary<FieldInfo, object> Snapshot() {
			Dictionary<FieldInfo, object> initial = new Dictionary<FieldInfo, object>();
			foreach (Assembly assembly in new[] { typeof(GameScene).Assembly, typeof(Engine).Assembly }) {
				foreach (Type type in assembly.GetTypes()) {
					if (type.ContainsGenericParameters) {
						continue;
					}
					RuntimeHelpers.RunClassConstructor(type.TypeHandle);
					foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (!f.IsLiteral) {
							initial[f] = Copy(f.GetValue(null));
						}
					}
				}
			}
			return initial;
		}

		static object Copy(object value) {
			if (value is Array) {
				return ((Array)value).Clone();
			}
			if (value is IList || value is IDictionary) {
				return Activator.CreateInstance(value.GetType(), value);
			}
			return value;
		}

		/// <summary>A value like the initializer's: collections copied, other objects made anew.</summary>
		static object Fresh(object initial) {
			if (initial == null || initial is string || initial.GetType().IsValueType || initial is Delegate || initial is Type) {
				return initial;
			}
			if (initial is Array || initial is IList || initial is IDictionary) {
				return Copy(initial);
			}
			ConstructorInfo ctor = initial.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : initial;
		}

		/// <summary>Plays in a fresh world and checks that no game callback threw.</summary>
		public static void Play(Action<World> test) {
			using (World world = new World()) {
				test(world);
				Assert.Empty(Engine.Errors);
			}
		}

		/// <summary>Starts the game from its first scene, as the player does.</summary>
		public void Launch() {
			SceneManager.LoadScene("Launch", LoadSceneMode.Additive);
		}

		/// <summary>Launches and skips the Facebook log-in, as a player who plays as a guest; returns the games list.</summary>
		public GamesListScene StartAsGuest() {
			Launch();
			WaitFor<SocialLogInPopUp>();
			Click("skipButton");
			return WaitFor<GamesListScene>();
		}

		/// <summary>From the games list: a new game, with the option of its pop-up clicked if given (a language,
		/// or friends as the opponent); returns the screen it leads to, the wheel for a random opponent.</summary>
		public T NewGame<T>(string option = null) where T : Component {
			Click("newGameButton");
			WaitFor<NewGamePopUp>();
			if (option != null) {
				Click(option);
			}
			Click("_okButton");
			return WaitFor<T>();
		}

		/// <summary>The server's record of the signed-in player.</summary>
		public GameServer.Player Me {
			get { return Server.State.FindPlayer(Api.Instance.currentPlayer.playerId); }
		}

		/// <summary>Waits for the tutorial overlay of the top-most screen and skips it.</summary>
		public void SkipTutorial() {
			Assert.True(RunUntil(() => Host.Commands.TopMost().GetComponentsInChildren<Tutorial>().Length > 0), Screen());
			Click("buttonSkip");
		}

		public bool RunUntil(Func<bool> condition, float seconds = 30f) {
			return Engine.RunUntil(condition, seconds);
		}

		public void Run(float seconds) {
			Engine.RunFor(seconds);
		}

		/// <summary>The open scene or pop-up of that type (top-most first), or null.</summary>
		public T Open<T>() where T : Component {
			foreach (GameObject root in Enumerable.Reverse(Host.Commands.OpenRoots())) {
				T found = root.GetComponents<T>().FirstOrDefault();
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		public T WaitFor<T>(float seconds = 30f) where T : Component {
			Assert.True(RunUntil(() => Open<T>() != null, seconds), typeof(T).Name + " did not open; screen:\n" + Host.Commands.Screen() + "\nerrors:\n" + string.Join("\n", Engine.Errors));
			return Open<T>();
		}

		public void Click(string path) {
			Assert.Equal("", Host.Commands.Click(path));
		}

		public string Screen() {
			return Host.Commands.Screen();
		}

		public void Dispose() {
			Restart();
			if (_ownServer) {
				Server.Stop();
			}
			try {
				Directory.Delete(_dir, true);
			} catch (IOException) {
			}
		}
	}

	/// <summary>What the game and the stand-ins print (feed posts, invites, opened URLs, events) while it is alive.</summary>
	public sealed class Printed : IDisposable {
		readonly TextWriter _was = Console.Out;
		readonly StringWriter _text = new StringWriter();

		public Printed() {
			Console.SetOut(TextWriter.Synchronized(_text));
		}

		public override string ToString() {
			return _text.ToString();
		}

		public void Dispose() {
			Console.SetOut(_was);
		}
	}
}
