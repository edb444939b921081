// Stand-in for the Unity player: loads the first scene ("Launch"), runs about 30 frames a second
// in real time and, between frames, runs the commands typed on standard input. End of input quits.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host {
	public static class Program {
		const float FrameTime = 1f / 30f;

		public static void Main(string[] args) {
			BlockingCollection<string> lines = new BlockingCollection<string>();
			Thread reader = new Thread(() => {
				string line;
				while ((line = Console.ReadLine()) != null) {
					lines.Add(line);
				}
				lines.Add("quit");
			});
			reader.IsBackground = true;
			reader.Start();

			SceneManager.LoadScene("Launch", LoadSceneMode.Additive);
			Stopwatch clock = Stopwatch.StartNew();
			double nextFrame = 0;
			double waitUntil = 0;
			while (true) {
				string command;
				while (clock.Elapsed.TotalSeconds >= waitUntil && lines.TryTake(out command)) {
					command = command.Trim();
					if (command.Length == 0 || command.StartsWith("#")) {
						continue;
					}
					Console.WriteLine("> " + command);
					if (command == "quit") {
						// Unity writes PlayerPrefs to disk when the application quits.
						PlayerPrefs.Save();
						return;
					}
					if (command.StartsWith("wait")) {
						double seconds;
						string arg = command.Substring(4).Trim();
						if (double.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds)) {
							waitUntil = clock.Elapsed.TotalSeconds + seconds;
						} else {
							Console.WriteLine("usage: wait SECONDS");
						}
						continue;
					}
					string output = Commands.Execute(command);
					if (output.Length > 0) {
						Console.WriteLine(output);
					}
				}
				Engine.Step(FrameTime);
				nextFrame += FrameTime;
				double sleep = nextFrame - clock.Elapsed.TotalSeconds;
				if (sleep > 0) {
					Thread.Sleep(TimeSpan.FromSeconds(sleep));
				}
			}
		}
	}
}
