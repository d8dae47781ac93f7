// Stand-in for the game's online level server (conn_cute_munchies): a plain in-memory stand-in that answers
// the pages BelviriaMysqlConnector calls, in the XML the scripts parse. Levels live only for the run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace GameServer {
	public class LevelServer {
		public const string Folder = "/conn_cute_munchies/";

		class Level {
			public int id, slot, likes;
			public string playerId, playerName, name, data;
			public List<string> won = new List<string>(), lost = new List<string>();
		}

		readonly object gate = new object();
		readonly List<Level> levels = new List<Level>();
		readonly Dictionary<string, string> characterData = new Dictionary<string, string>();
		readonly Random random;
		int nextLevelId = 1;
		HttpListener listener;
		Thread thread;

		public LevelServer() { random = new Random(); }
		public LevelServer(int seed) { random = new Random(seed); }

		public int Port { get; private set; }
		public string Url { get { return "http://127.0.0.1:" + Port + Folder; } }

		// port 0 picks a free loopback port; returns the folder's URL
		public string Start(int port) {
			for (int attempt = 0; ; attempt++) {
				int p = port != 0 ? port : FreePort();
				HttpListener l = new HttpListener();
				l.Prefixes.Add("http://127.0.0.1:" + p + Folder);
				try {
					l.Start();
				} catch (HttpListenerException) {
					l.Close();
					if (port != 0 || attempt >= 5) throw;
					continue;
				}
				listener = l;
				Port = p;
				break;
			}
			thread = new Thread(Serve) { IsBackground = true, Name = "LevelServer" };
			thread.Start();
			return Url;
		}

		public void Stop() {
			if (listener == null) return;
			listener.Stop();
			listener.Close();
			listener = null;
			thread.Join(2000);
		}

		static int FreePort() {
			TcpListener t = new TcpListener(IPAddress.Loopback, 0);
			t.Start();
			int p = ((IPEndPoint)t.LocalEndpoint).Port;
			t.Stop();
			return p;
		}

		void Serve() {
			HttpListener l = listener;
			while (true) {
				HttpListenerContext ctx;
				try {
					ctx = l.GetContext();
				} catch (Exception) {
					return;
				}
				try {
					Handle(ctx);
				} catch (Exception e) {
					Console.Error.WriteLine("LevelServer: " + e.Message);
					try { ctx.Response.Abort(); } catch (Exception) { }
				}
			}
		}

		void Handle(HttpListenerContext ctx) {
			HttpListenerRequest req = ctx.Request;
			string raw = req.RawUrl;
			int q = raw.IndexOf('?');
			string path = q < 0 ? raw : raw.Substring(0, q);
			Dictionary<string, string> fields = new Dictionary<string, string>();
			if (q >= 0) ParseFields(raw.Substring(q + 1), fields);
			string body = string.Empty;
			if (req.HasEntityBody) {
				using (StreamReader r = new StreamReader(req.InputStream, Encoding.UTF8)) body = r.ReadToEnd();
				if (req.ContentType != null && req.ContentType.StartsWith("application/x-www-form-urlencoded")) ParseFields(body, fields);
			}
			string page = path.Substring(path.LastIndexOf('/') + 1);
			string answer = Answer(page, fields, body);
			HttpListenerResponse res = ctx.Response;
			byte[] bytes = Encoding.UTF8.GetBytes(answer ?? string.Empty);
			res.StatusCode = answer == null ? 404 : 200;
			res.ContentType = "text/xml; charset=utf-8";
			res.ContentLength64 = bytes.Length;
			res.OutputStream.Write(bytes, 0, bytes.Length);
			res.Close();
		}

		// fields as the connector sends them: name=value pairs joined by '&', only spaces escaped
		static void ParseFields(string s, Dictionary<string, string> fields) {
			foreach (string pair in s.Split('&')) {
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
				fields[name] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
		}

		static string Field(Dictionary<string, string> fields, string name) {
			string v;
			return fields.TryGetValue(name, out v) ? v : string.Empty;
		}

		static int IntField(Dictionary<string, string> fields, string name, int fallback) {
			int v;
			return int.TryParse(Field(fields, name), out v) ? v : fallback;
		}

		static XElement Data(string error) {
			return new XElement("Data", new XAttribute("error", error));
		}

		// the XML answer of a page, null for a page the server does not have
		public string Answer(string page, Dictionary<string, string> fields, string body) {
			XElement data;
			lock (gate) {
				data = Page(page, fields);
			}
			return data == null ? null : data.ToString(SaveOptions.DisableFormatting);
		}

		XElement Page(string page, Dictionary<string, string> fields) {
			string player = Field(fields, "id");
			switch (page) {
				case "setname.php":
				case "challengeLevel.php":
				case "constant.php":
				case "exclusiveReward.php":
				case "claimExclusiveReward.php":
					return Data("0");
				case "post.php":
					if (player.Length == 0) return Data("2");
					characterData[player] = Field(fields, "character_data");
					return Data("0");
				case "get.php": {
					string chars;
					if (!characterData.TryGetValue(player, out chars)) return Data("2");
					XElement d = Data("0");
					d.Add(new XAttribute("character_data", chars));
					return d;
				}
				case "submitLevel.php":
					return SubmitLevel(player, fields);
				case "getLevel.php":
					return GetLevel(player, Field(fields, "globalRandom") == "1");
			}
			if (page != "deleteLevel.php" && page != "likeLevel.php" && page != "finishOnlineLevel.php" && page != "claimRewardLevel.php") return null;

			Level level = Find(IntField(fields, "level_id", -1));
			if (player.Length == 0 || level == null) return Data("2");
			switch (page) {
				case "deleteLevel.php":
					if (level.playerId != player) return Data("2");
					levels.Remove(level);
					return Data("0");
				case "likeLevel.php": {
					level.likes++;
					XElement d = Data("0");
					d.Add(new XAttribute("likes", level.likes));
					return d;
				}
				case "finishOnlineLevel.php":
					(Field(fields, "isWon") == "1" ? level.won : level.lost).Add(player);
					return Data("0");
				default:
					if (level.playerId != player) return Data("2");
					level.won.Clear();
					level.lost.Clear();
					return Data("0");
			}
		}

		Level Find(int levelId) {
			foreach (Level l in levels) if (l.id == levelId) return l;
			return null;
		}

		XElement SubmitLevel(string player, Dictionary<string, string> fields) {
			if (player.Length == 0) return Data("2");
			string levelData = Field(fields, "levelData");
			if (levelData.Length == 0) return Data("1");
			int slot = IntField(fields, "slot_index", 0);
			Level level = null;
			foreach (Level l in levels) if (l.playerId == player && l.slot == slot) level = l;
			if (level == null) {
				level = new Level { id = nextLevelId++, playerId = player, slot = slot };
				levels.Add(level);
			}
			level.name = Field(fields, "level_name");
			level.playerName = Field(fields, "name");
			level.data = levelData;
			level.likes = 0;
			XElement d = Data("0");
			d.Add(new XAttribute("level_id", level.id));
			return d;
		}

		XElement GetLevel(string player, bool globalRandom) {
			if (player.Length == 0) return Data("2");
			List<Level> picks = new List<Level>();
			foreach (Level l in levels) if ((l.playerId != player) == globalRandom) picks.Add(l);
			XElement d = Data(globalRandom && picks.Count == 0 ? "1" : "0");
			d.Add(new XAttribute("globalRandom", globalRandom ? "1" : "0"));
			if (globalRandom) {
				if (picks.Count > 0) {
					Level l = picks[random.Next(picks.Count)];
					d.Add(new XElement("Level",
						new XAttribute("level_id", l.id),
						new XAttribute("level_name", l.name),
						new XAttribute("player_name", l.playerName),
						new XAttribute("player_id", l.playerId),
						new XAttribute("level_data", l.data),
						new XAttribute("likes", l.likes)));
				}
			} else {
				foreach (Level l in picks) {
					d.Add(new XElement("Level",
						new XAttribute("level_id", l.id),
						new XAttribute("level_name", l.name),
						new XAttribute("level_data", l.data),
						new XAttribute("slot_index", l.slot),
						new XAttribute("likes", l.likes),
						new XAttribute("win_data", string.Join("~", l.won)),
						new XAttribute("lose_data", string.Join("~", l.lost))));
				}
			}
			return d;
		}
	}
}
