// Stand-in for the game's servers: ranking, data upload, friends and hotfix files, in memory on loopback.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;

/// <summary>
/// Serves the game's HTTP calls on loopback from memory: Start binds the port (0 first picks a free
/// one) and a background thread hands each request to Handle. Paths under /hotfix/ return files
/// from HotfixFolder with a Last-Modified header. Other known paths parse the JSON body and, under
/// one lock, update the lists, answering {"code":0,"data":...} or, with status 200,
/// {"code":1,"message":...}. A friend request becomes a friendship when the reverse request is
/// waiting. Category 0 lists friends, 1 incoming requests, 2 unlinked users, and 3 outgoing
/// requests.
/// </summary>
public class Server
{
	public int Port;
	public string HotfixFolder;
	// Raw JSON of every row posted to /stock and /score.
	public List<string> Stock = new List<string>();
	public List<string> Scores = new List<string>();
	// Ranking entries (raw request body) by their key.
	public Dictionary<string, string> Ranking = new Dictionary<string, string>();

	List<string> users = new List<string>();
	List<(string from, string to)> requests = new List<(string, string)>();
	List<(string a, string b)> friends = new List<(string, string)>();
	static readonly string[] Routes = { "/ranking", "/stock", "/score", "/users/open", "/friends/request", "/friends/list" };
	readonly object gate = new object();
	readonly Random random = new Random();
	HttpListener listener;
	Thread thread;

	/// <summary>`dotnet run -- [port] [hotfix-folder]`: serves until killed.</summary>
	public static void Main(string[] args)
	{
		var server = new Server(args.Length > 0 ? int.Parse(args[0]) : 8780, args.Length > 1 ? args[1] : "./hotfix");
		server.Start();
		Console.WriteLine("Listening on http://localhost:" + server.Port + "/ (hotfix folder " + server.HotfixFolder + ")");
		Thread.Sleep(Timeout.Infinite);
	}

	public Server(int port, string hotfixFolder)
	{
		Port = port;
		HotfixFolder = hotfixFolder;
	}

	public void Start()
	{
		if (Port == 0) {
			// Let the system pick a free loopback port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
		}
		listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
		listener.Prefixes.Add("http://localhost:" + Port + "/");
		listener.Start();
		thread = new Thread(Loop) { IsBackground = true };
		thread.Start();
	}

	public void Stop()
	{
		listener.Close();
	}

	void Loop()
	{
		while (true) {
			HttpListenerContext context;
			try { context = listener.GetContext(); }
			catch (Exception) { return; }
			try { Handle(context); }
			catch (Exception) { }
			try { context.Response.Close(); }
			catch (Exception) { }
		}
	}

	void Handle(HttpListenerContext context)
	{
		var path = context.Request.Url.AbsolutePath;
		if (path.StartsWith("/hotfix/")) {
			Hotfix(context.Response, Uri.UnescapeDataString(path.Substring(8)));
			return;
		}
		if (Array.IndexOf(Routes, path) < 0) {
			Send(context.Response, 404, Error("Unknown path."));
			return;
		}
		string body;
		using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
			body = reader.ReadToEnd();
		string answer;
		try {
			using var doc = JsonDocument.Parse(body);
			lock (gate) {
				var root = doc.RootElement;
				switch (path) {
				case "/ranking": answer = Ok(Quote(AddRanking(body))); break;
				case "/stock": answer = Ok(Keep(root, Stock).ToString()); break;
				case "/score": answer = Ok(Keep(root, Scores).ToString()); break;
				case "/users/open": answer = Ok(OpenUser(root.GetProperty("id").GetString()).ToString()); break;
				case "/friends/request": answer = Request(root.GetProperty("from").GetString(), root.GetProperty("to").GetString()); break;
				default: answer = List(root.GetProperty("id").GetString(), root.GetProperty("category").GetInt32()); break;
				}
			}
		} catch (Exception e) when (e is JsonException || e is KeyNotFoundException || e is InvalidOperationException || e is FormatException) {
			answer = Error("Bad request.");
		}
		Send(context.Response, 200, answer);
	}

	string AddRanking(string body)
	{
		const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		string key;
		do {
			var k = new char[10];
			for (int i = 0; i < k.Length; i++)
				k[i] = chars[random.Next(chars.Length)];
			key = new string(k);
		} while (Ranking.ContainsKey(key));
		Ranking[key] = body;
		return key;
	}

	static int Keep(JsonElement root, List<string> into)
	{
		int n = 0;
		foreach (var put in root.GetProperty("puts").EnumerateArray()) {
			into.Add(put.GetProperty("row").GetRawText());
			n++;
		}
		return n;
	}

	int OpenUser(string id)
	{
		if (!users.Contains(id))
			users.Add(id);
		return requests.FindAll(r => r.to == id).Count;
	}

	bool AreFriends(string a, string b)
	{
		return friends.Contains((a, b)) || friends.Contains((b, a));
	}

	string Request(string from, string to)
	{
		if (from == to)
			return Error("You cannot send a request to yourself.");
		if (!users.Contains(to))
			return Error("No user has the ID " + to + ".");
		if (!users.Contains(from))
			users.Add(from);
		if (AreFriends(from, to) || requests.Contains((from, to)))
			return Ok("null");
		if (requests.Remove((to, from)))
			friends.Add((to, from)); // a request back answers the first
		else
			requests.Add((from, to));
		return Ok("null");
	}

	string List(string id, int category)
	{
		var ids = new List<string>();
		switch (category) {
		case 0:
			foreach (var f in friends) {
				if (f.a == id) ids.Add(f.b);
				else if (f.b == id) ids.Add(f.a);
			}
			break;
		case 1:
			foreach (var r in requests)
				if (r.to == id) ids.Add(r.from);
			break;
		case 2:
			foreach (var u in users)
				if (u != id && !AreFriends(id, u) && !requests.Contains((id, u)) && !requests.Contains((u, id)))
					ids.Add(u);
			break;
		case 3:
			foreach (var r in requests)
				if (r.from == id) ids.Add(r.to);
			break;
		default:
			return Error("Unknown category.");
		}
		return Ok(JsonSerializer.Serialize(ids));
	}

	void Hotfix(HttpListenerResponse response, string relative)
	{
		var file = Path.Combine(HotfixFolder, relative);
		if (relative.Contains("..") || !File.Exists(file)) {
			Send(response, 404, Error("No such file."));
			return;
		}
		var bytes = File.ReadAllBytes(file);
		response.StatusCode = 200;
		response.Headers["Last-Modified"] = File.GetLastWriteTimeUtc(file).ToString("R");
		response.ContentLength64 = bytes.Length;
		response.OutputStream.Write(bytes, 0, bytes.Length);
	}

	static string Quote(string s) { return JsonSerializer.Serialize(s); }
	static string Ok(string data) { return "{\"code\":0,\"data\":" + data + "}"; }
	static string Error(string message) { return "{\"code\":1,\"message\":" + Quote(message) + "}"; }

	static void Send(HttpListenerResponse response, int status, string json)
	{
		var bytes = Encoding.UTF8.GetBytes(json);
		response.StatusCode = status;
		response.ContentType = "application/json";
		response.ContentLength64 = bytes.Length;
		response.OutputStream.Write(bytes, 0, bytes.Length);
	}
}
