// Stand-in for the game's online level server (conn_cute_munchies): runs LevelServer on 127.0.0.1
// (port from the first argument, 0 or none = a free one) until standard input closes or the process is killed.
using System;

namespace GameServer {
	public static class Program {
		public static int Main(string[] args) {
			int port = 0;
			if (args.Length > 0 && !int.TryParse(args[0], out port)) {
				Console.Error.WriteLine("usage: GameServer [port]");
				return 1;
			}
			LevelServer server = new LevelServer();
			Console.WriteLine("Listening on " + server.Start(port));
			while (Console.In.ReadLine() != null) { }
			server.Stop();
			return 0;
		}
	}
}
