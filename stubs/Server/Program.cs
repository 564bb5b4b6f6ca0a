// A stand-in for the game's servers: the score board, the promotion ad server, the IP check
// and the master server. Everything is kept in memory while it runs.
using System.Net;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.SetMinimumLevel(LogLevel.Warning);
builder.WebHost.UseUrls(builder.Configuration["urls"] ?? "http://127.0.0.1:23467");
var app = builder.Build();

var ads = File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ads.txt")).Where(l => l != "").ToArray();
var blankPng = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAAC0lEQVR4nGNgAAIAAAUAAXpeqz8AAAAASUVORK5CYII=");
var gate = new object();
var scores = new Dictionary<string, int>();
var clicks = new Dictionary<string, int>();
var hosts = new Dictionary<string, GameHost>();

app.Run(async context => {
	var request = context.Request;
	var response = context.Response;
	var host = request.Host.Host;
	var path = request.Path.Value ?? "";
	var post = HttpMethods.IsPost(request.Method);
	var get = HttpMethods.IsGet(request.Method);
	var form = request.HasFormContentType ? await request.ReadFormAsync() : FormCollection.Empty;

	if (post && path == "/master/register") {
		var key = form["ip"] + ":" + form["port"];
		lock (gate) hosts[key] = new GameHost(form["type"]!, form["ip"]!, form["port"]!, form["name"]!, form["comment"]!, form["players"]!, form["limit"]!);
		await response.WriteAsync("done");
	} else if (get && path == "/master/list") {
		string type = request.Query["type"]!;
		string text;
		lock (gate) text = string.Join("\n", hosts.Values.Where(h => h.Type == type).Select(h => $"{h.Ip}|{h.Port}|{h.Name}|{h.Comment}|{h.Players}|{h.Limit}"));
		await response.WriteAsync(text);
	} else if (post && path == "/master/remove") {
		lock (gate) hosts.Remove(form["ip"] + ":" + form["port"]);
		await response.WriteAsync("done");
	} else if (host == "www.scoreboard.example" && post && path == "/highscores/ScoresTP.php") {
		if (form.ContainsKey("limit")) {
			var limit = int.Parse(form["limit"]!);
			string text;
			lock (gate) text = string.Join("\n", scores.OrderByDescending(s => s.Value).Take(limit).Select(s => s.Key + " " + s.Value));
			await response.WriteAsync(text);
		} else if (form.ContainsKey("name") && form.ContainsKey("timePlayed") && form.ContainsKey("ip")) {
			lock (gate) scores[form["name"]!] = int.Parse(form["timePlayed"]!);
			await response.WriteAsync("done");
		} else {
			response.StatusCode = 404;
		}
	} else if (host == "promo.example" && post && path == "/MiraVia/MiraVia.php") {
		var kind = form.ContainsKey("clicks") ? "clicks" : form.ContainsKey("afterClicks") ? "afterClicks" : null;
		if (kind != null) {
			var key = form["adNumber"] + " " + kind;
			lock (gate) clicks[key] = clicks.GetValueOrDefault(key) + 1;
			await response.WriteAsync("done");
		} else if (form["adNumber"] == "0") {
			await response.WriteAsync(ads.Length.ToString());
		} else if (int.TryParse(form["adNumber"], out var number) && number >= 1 && number <= ads.Length) {
			await response.WriteAsync(ads[number - 1]);
		} else {
			response.StatusCode = 404;
		}
	} else if (host == "promo.example" && get && path.StartsWith("/MiraVia/images/")) {
		response.ContentType = "image/png";
		await response.Body.WriteAsync(blankPng);
	} else if (host == "checkip.dyndns.org" && get && path == "/") {
		// The real service reports the client's address as it sees it from the internet. This one
		// reports the address of the connection, mapped to IPv4, or loopback when none is known.
		var ip = context.Connection.RemoteIpAddress?.MapToIPv4() ?? IPAddress.Loopback;
		await response.WriteAsync($"<html><head><title>Current IP Check</title></head><body>Current IP Address: {ip}</body></html>");
	} else {
		response.StatusCode = 404;
	}
});

app.Run();

record GameHost(string Type, string Ip, string Port, string Name, string Comment, string Players, string Limit);
