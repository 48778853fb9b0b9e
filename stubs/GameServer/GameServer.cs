// Stand-in for the game's server: sign-up, status check, relation (transfer code) save and load, and the
// terms page, served on the loopback URL given as the first argument, with its data in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

public class GameServer
{
	readonly HttpListener listener = new HttpListener();
	readonly Random random = new Random();
	readonly Dictionary<string, (string password, Dictionary<string, string> data, string userId)> relations =
		new Dictionary<string, (string, Dictionary<string, string>, string)>();
	int nextUser = 1;

	public static int Main(string[] args)
	{
		var server = new GameServer();
		server.Start(args.Length > 0 ? args[0] : "http://127.0.0.1:8765/");
		Console.WriteLine("game server stand-in on " + (args.Length > 0 ? args[0] : "http://127.0.0.1:8765/"));
		Task.Delay(-1).Wait();
		return 0;
	}

	public void Start(string url)
	{
		listener.Prefixes.Add(url.EndsWith("/") ? url : url + "/");
		listener.Start();
		Task.Run(async () => {
			while (listener.IsListening) {
				HttpListenerContext context;
				try { context = await listener.GetContextAsync(); } catch (Exception) { return; }
				try { Handle(context); } catch (Exception e) { Reply(context, 500, e.Message, "text/plain"); }
			}
		});
	}

	public void Stop() => listener.Close();

	void Handle(HttpListenerContext context)
	{
		var path = context.Request.Url.AbsolutePath.TrimEnd('/');
		if (path.EndsWith("/kiyaku")) {
			Reply(context, 200, "<html><body><h1>利用規約</h1><p>Terms of use.</p></body></html>", "text/html");
			return;
		}
		string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
		JsonElement request = body.Length > 0 ? JsonDocument.Parse(body).RootElement : default;
		object answer;
		lock (relations) {
			if (path.EndsWith("/user/signup")) answer = new { result_code = 0, user_id = "user" + (nextUser++).ToString("D6") };
			else if (path.EndsWith("/user/status")) answer = new { result_code = 0 };
			else if (path.EndsWith("/relation/save")) answer = Save(request);
			else if (path.EndsWith("/relation/load")) answer = Load(request);
			else { Reply(context, 404, "not found", "text/plain"); return; }
		}
		Reply(context, 200, JsonSerializer.Serialize(answer), "application/json");
	}

	object Save(JsonElement request)
	{
		var data = request.GetProperty("relation_data").EnumerateObject().ToDictionary(p => p.Name, p => p.Value.GetString());
		string code;
		do code = random.Next(100000000, 1000000000).ToString(); while (relations.ContainsKey(code));
		const string letters = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
		var password = new string(Enumerable.Range(0, random.Next(8, 17)).Select(_ => letters[random.Next(letters.Length)]).ToArray());
		relations[code] = (password, data, request.TryGetProperty("user_id", out var u) ? u.GetString() : "");
		return new { result_code = 0, relation_code = code, password };
	}

	object Load(JsonElement request)
	{
		var data = request.GetProperty("relation_data");
		var code = data.GetProperty("relation_id").GetString();
		var password = data.GetProperty("password").GetString();
		if (!relations.TryGetValue(code, out var saved) || saved.password != password)
			return new {
				result_code = 101,
				error = new { message = "引き継ぎコードまたはパスワードが\n正しくありません。", url = "", url_button = "OK", cancel_button = "", show_alert = false, url_flg = false },
			};
		var answer = new Dictionary<string, object> { { "result_code", 0 }, { "user_id", saved.userId } };
		foreach (var pair in saved.data) answer[pair.Key] = pair.Value;
		return answer;
	}

	static void Reply(HttpListenerContext context, int status, string text, string type)
	{
		var bytes = Encoding.UTF8.GetBytes(text);
		context.Response.StatusCode = status;
		context.Response.ContentType = type + "; charset=utf-8";
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
	}
}
