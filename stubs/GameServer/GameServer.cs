// Stand-in for the game's server: the reqtype protocol of src/WebController.cs and the bundle files, on 127.0.0.1 only.
// The game reaches it through HTTP_PROXY, so requests arrive with the game's own URLs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

public class GameServer {
	class Player { public int id; public string devID, token, fbID = ""; public int progress, score, lastPushID; }
	public class Push { public int id; public string text, subinfo = ""; public int time, status; }

	public int bundleVersion = 1;
	public string bundleURL = "";
	public string bundleFolder;
	public int discountTier;
	public DateTime discountExpires;
	public readonly List<string> requests = new List<string>();

	readonly Dictionary<int, Player> players = new Dictionary<int, Player>();
	readonly Dictionary<string, string> names = new Dictionary<string, string>();
	readonly Dictionary<string, Push> pushes = new Dictionary<string, Push>();
	TcpListener listener;
	int lastId, lastPush;
	readonly object gate = new object();

	public int port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

	public static void Main(string[] args) {
		GameServer server = new GameServer();
		server.bundleFolder = args.Length > 1 ? args[1] : "bundles";
		server.start(args.Length > 0 ? int.Parse(args[0]) : 8642);
		Console.WriteLine("game server on 127.0.0.1:" + server.port + ", bundles from " + Path.GetFullPath(server.bundleFolder));
		Thread.Sleep(Timeout.Infinite);
	}

	// Port 0 takes a free one.
	public void start(int port) {
		listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		new Thread(() => {
			while(true) {
				TcpClient c;
				try { c = listener.AcceptTcpClient(); } catch(SocketException) { return; } catch(ObjectDisposedException) { return; }
				ThreadPool.QueueUserWorkItem(_ => serve(c));
			}
		}) { IsBackground = true }.Start();
	}
	public void stop() { listener.Stop(); }

	// Queues a push for a device; reportLastActivity hands the last one back.
	public void addPush(string devID, string text, string subinfo) {
		lock(gate) pushes[devID] = new Push { id = ++lastPush, text = text, subinfo = subinfo, time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds() };
	}

	void serve(TcpClient client) {
		using(client)
		using(NetworkStream s = client.GetStream()) {
			try {
				string[] line = readLine(s).Split(' ');
				int length = 0;
				for(string h = readLine(s); h.Length > 0; h = readLine(s))
					if(h.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(h.Substring(15).Trim());
				byte[] body = new byte[length];
				for(int read = 0; read < length;) read += s.Read(body, read, length - read);
				int status = 200;
				byte[] reply = line[0] == "POST" ? Encoding.UTF8.GetBytes(api(form(Encoding.UTF8.GetString(body)))) : file(line[1], out status);
				string head = "HTTP/1.1 " + status + (status == 200 ? " OK" : " Not Found") + "\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n";
				s.Write(Encoding.ASCII.GetBytes(head));
				s.Write(reply);
			}
			catch(Exception) { }
		}
	}

	static string readLine(Stream s) {
		StringBuilder b = new StringBuilder();
		for(int c = s.ReadByte(); c >= 0 && c != '\n'; c = s.ReadByte()) if(c != '\r') b.Append((char)c);
		return b.ToString();
	}

	static Dictionary<string, string> form(string body) {
		Dictionary<string, string> f = new Dictionary<string, string>();
		foreach(string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries)) {
			string[] kv = pair.Split('=', 2);
			f[WebUtility.UrlDecode(kv[0])] = kv.Length > 1 ? WebUtility.UrlDecode(kv[1]) : "";
		}
		return f;
	}

	byte[] file(string url, out int status) {
		string name = Path.GetFileName(new Uri(new Uri("http://localhost/"), url).AbsolutePath);
		string path = bundleFolder == null || name.Length == 0 ? null : Path.Combine(bundleFolder, name);
		status = path != null && File.Exists(path) ? 200 : 404;
		return status == 200 ? File.ReadAllBytes(path) : new byte[0];
	}

	static Dictionary<string, object> error(string why) { return new Dictionary<string, object> { { "success", "false" }, { "error", why } }; }

	string api(Dictionary<string, string> f) {
		lock(gate) {
			string type;
			f.TryGetValue("reqtype", out type);
			requests.Add(type);
			return JsonSerializer.Serialize(answer(type, f));
		}
	}

	Dictionary<string, object> answer(string type, Dictionary<string, string> f) {
		Dictionary<string, object> r = new Dictionary<string, object> { { "success", "true" } };
		switch(type) {
			case "registerDevice":
				Player p = new Player { id = ++lastId, devID = f["devID"] + "-" + lastId };
				players[p.id] = p;
				r["user_id"] = p.id.ToString();
				r["dev_id"] = p.devID;
				break;
			case "savePlayerInfo":
				int id = int.Parse(f["playerID"]);
				if(!players.ContainsKey(id)) players[id] = new Player { id = id };
				Player q = players[id];
				q.progress = int.Parse(f["progress"]); q.score = int.Parse(f["score"]); q.lastPushID = int.Parse(f["lastPushID"]);
				if(f.ContainsKey("fbID")) q.fbID = f["fbID"];
				r["bundleVersion"] = bundleVersion;
				r["bundleURL"] = bundleURL;
				break;
			case "sendDeviceToken":
				Player d = players.Values.FirstOrDefault(x => x.devID == f["devID"]);
				if(d == null) return error("unknown devID");
				d.token = f["devToken"];
				r["dev_token"] = d.token;
				break;
			case "reportLastActivity":
				Push push;
				if(!pushes.TryGetValue(f["devID"], out push)) return error("no push for this device");
				r["id"] = push.id.ToString(); r["text"] = push.text; r["subinfo"] = push.subinfo;
				r["time"] = push.time.ToString(); r["status"] = push.status.ToString();
				break;
			case "sendFacebookInfo":
				names[f["fbID"]] = f["fbName"];
				break;
			case "getFBFriends":
				List<Dictionary<string, string>> users = new List<Dictionary<string, string>>();
				foreach(Player o in players.Values.Where(x => x.fbID.Length > 0 && x.fbID != f["fbID"])) {
					string name;
					names.TryGetValue(o.fbID, out name);
					users.Add(new Dictionary<string, string> { { "fb_id", o.fbID }, { "name", name ?? "" }, { "score", o.score.ToString() }, { "progress", o.progress.ToString() } });
				}
				int limit = int.Parse(f["limit"]);
				r["socialUsers"] = limit > 0 ? users.Take(limit).ToList() : users;
				break;
			case "getDiscount":
				r["tier"] = discountTier.ToString();
				r["timeLeft"] = Math.Max(0, (int)(discountExpires - DateTime.UtcNow).TotalSeconds).ToString();
				break;
			default:
				return error("unknown reqtype " + type);
		}
		return r;
	}
}
