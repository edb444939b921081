// The test harness: one fresh run of the game in this process. It resets the engine stand-in and
// every static of the game and the stand-ins, gives the "device" its own storage, starts the game
// server stand-in in-process, and drives frames and the Host's commands as a player would.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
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
			ResetStatics(typeof(GameScene).Assembly);
			ResetStatics(typeof(Engine).Assembly);
		}

		static void ResetStatics(Assembly assembly) {
			foreach (Type type in assembly.GetTypes()) {
				if (type.ContainsGenericParameters) {
					continue;
				}
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
					if (f.IsLiteral) {
						continue;
					}
					if (f.IsInitOnly) {
						object value = f.GetValue(null);
						if (value is IList && !(value is Array)) {
							((IList)value).Clear();
						} else if (value is IDictionary) {
							((IDictionary)value).Clear();
						}
					} else {
						f.SetValue(null, null);
					}
				}
				if (type.TypeInitializer != null) {
					type.TypeInitializer.Invoke(null, null);
				}
			}
		}

		/// <summary>Starts the game from its first scene, as the player does.</summary>
		public void Launch() {
			SceneManager.LoadScene("Launch", LoadSceneMode.Additive);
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
			Assert.True(RunUntil(() => Open<T>() != null, seconds), typeof(T).Name + " did not open; screen:\n" + Host.Commands.Screen());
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
}
