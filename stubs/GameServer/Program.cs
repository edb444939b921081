// Stand-in for the game's server: the console entry point.
// dotnet run --project stubs/GameServer -- --port N   (N = 0 picks a free port); stops on Ctrl-C or SIGTERM.
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace GameServer;

public static class Program {
	public const int DefaultPort = 5080;

	public static int Main(string[] args) {
		int port = DefaultPort;
		for (int i = 0; i < args.Length; i++) {
			if (args[i] == "--port" && i + 1 < args.Length && int.TryParse(args[i + 1], out port) && port >= 0 && port <= 65535) {
				i++;
			} else {
				Console.Error.WriteLine("usage: GameServer [--port N]");
				return 2;
			}
		}
		Server server = Server.Start(port);
		Console.WriteLine("GameServer listening on " + server.Url);
		ManualResetEventSlim stop = new ManualResetEventSlim(false);
		Console.CancelKeyPress += delegate(object sender, ConsoleCancelEventArgs e) {
			e.Cancel = true;
			stop.Set();
		};
		using (PosixSignalRegistration.Create(PosixSignal.SIGTERM, delegate(PosixSignalContext context) {
			context.Cancel = true;
			stop.Set();
		})) {
			stop.Wait();
		}
		server.Stop();
		return 0;
	}
}
