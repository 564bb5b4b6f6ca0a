using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Runs the game in this process as the Player does, stepping its frames directly; starts the
// stand-in server and other players as processes.
public static class Game {
	public static readonly List<string> Output = new List<string>();
	static readonly string root = Root();
	static int serverPort;
	static bool registered;

	static string Root() {
		string dir = AppContext.BaseDirectory;
		while (!File.Exists(Path.Combine(dir, "Assembly-CSharp.csproj"))) {
			dir = Path.GetDirectoryName(dir);
		}
		return dir;
	}

	// The stand-in server's address, started once for the whole run.
	public static string Server {
		get {
			if (serverPort == 0) {
				TcpListener free = new TcpListener(IPAddress.Loopback, 0);
				free.Start();
				serverPort = ((IPEndPoint)free.LocalEndpoint).Port;
				free.Stop();
				Process server = Process.Start(new ProcessStartInfo("dotnet", Built("Server") + " --urls http://127.0.0.1:" + serverPort) { RedirectStandardOutput = true });
				AppDomain.CurrentDomain.ProcessExit += (s, e) => server.Kill();
				for (int i = 0; i < 100 && !Listening(serverPort); i++) {
					Thread.Sleep(100);
				}
			}
			return "127.0.0.1:" + serverPort;
		}
	}

	static bool Listening(int port) {
		try {
			new TcpClient("127.0.0.1", port).Close();
			return true;
		} catch (SocketException) {
			return false;
		}
	}

	public static string Built(string project) {
		string config = AppContext.BaseDirectory.Contains("Release") ? "Release" : "Debug";
		return Path.Combine(root, "stubs", project, "bin", config, "net10.0", project + ".dll");
	}

	public static string NewPrefs(string text = "") {
		string path = Path.GetTempFileName();
		File.WriteAllText(path, text);
		return path;
	}

	// A new run of the game: the old objects go, the statics are as at launch, and Startup loads.
	// Without the server, its address is a port where nobody listens.
	public static void Start(string prefs = "", bool server = true, bool dedicated = false) {
		foreach (Object o in Object.FindObjectsOfType(typeof(GameObject))) {
			((GameObject)o).SetActive(false);
			Object.Destroy(o);
		}
		Network.Disconnect();
		string address = server ? Server : "127.0.0.1:9";
		HttpClient.DefaultProxy = new WebProxy("http://" + address);
		Environment.SetEnvironmentVariable("MASTER_SERVER", address);
		Environment.SetEnvironmentVariable("PLAYERPREFS", NewPrefs(prefs));
		staticV.DediServer = dedicated;
		staticV.hasSubmitted = false;
		staticV.tempBan = false;
		staticV.repTimeoutStatic = 0;
		MiraViaManager.showingMiraVia = false;
		Output.Clear();
		Engine.Print = line => {
			lock (Output) {
				Output.Add(line);
			}
		};
		if (!registered) {
			Scenes.Register();
			registered = true;
		}
		Engine.LoadLevel("Startup");
	}

	// Game time; each frame also lets real time pass for the server and the other players.
	public static void Run(float seconds, int msPerFrame = 2) {
		for (int i = 0; i < seconds / Time.deltaTime; i++) {
			Engine.Step();
			Thread.Sleep(msPerFrame);
		}
	}

	public static bool Until(Func<bool> done, float seconds = 10, int msPerFrame = 20) {
		for (int i = 0; i < seconds / Time.deltaTime && !done(); i++) {
			Engine.Step();
			Thread.Sleep(msPerFrame);
		}
		return done();
	}

	public static Control Find(string text) {
		return GUI.drawn.Find(c => c.text == text);
	}

	// The click's frame, then one that shows what it did.
	public static void Click(float x, float y) {
		GUI.Click(x, y);
		Engine.Step();
		Engine.Step();
	}

	public static void Press(string text) {
		Control c = Find(text);
		Assert.True(c != null, "no control " + text);
		Click(c.rect.x + c.rect.width / 2, c.rect.y + c.rect.height / 2);
	}

	public static bool Printed(string line) {
		lock (Output) {
			return Output.Contains(line);
		}
	}

	public static T Script<T>(string name) where T : Component {
		return GameObject.Find(name).GetComponent<T>();
	}

	// The developer's dedicated server hosting the map on the first port, alone at first.
	public static void Host(string map, int playersDown = 0) {
		Start(dedicated: true);
		Run(2.1f);
		Press("Play Online");
		Run(1.3f);
		Press("Host");
		Run(0.1f);
		Press(map);
		for (int i = 0; i < playersDown; i++) {
			Press("-");
		}
		Press("Start");
		Run(0.1f);
	}

	// Sends a chat text from this game's open chat.
	public static void Say(string text) {
		Click(380, 10);
		GUI.Type(text);
		Run(0.02f);
		Press("Send");
	}

	public static void Menu() {
		Start();
		Run(2.1f);
		Assert.True(Printed("level: Menu"));
	}
}

// Another player: the Player in a process of its own, through the same stand-in server.
public class Peer : IDisposable {
	readonly Process process;
	readonly List<string> lines = new List<string>();
	public readonly string prefs;

	public Peer(bool dedicated = false, string prefs = "") {
		ProcessStartInfo info = new ProcessStartInfo("dotnet", Game.Built("Player") + (dedicated ? " --dedicated" : ""));
		info.RedirectStandardInput = true;
		info.RedirectStandardOutput = true;
		info.Environment["http_proxy"] = "http://" + Game.Server;
		info.Environment["MASTER_SERVER"] = Game.Server;
		this.prefs = Game.NewPrefs(prefs);
		info.Environment["PLAYERPREFS"] = this.prefs;
		process = Process.Start(info);
		process.OutputDataReceived += (s, e) => {
			lock (lines) {
				lines.Add(e.Data);
			}
		};
		process.BeginOutputReadLine();
	}

	// A player who joins the first game listed.
	public static Peer Joiner(string name) {
		Peer peer = new Peer(false, "NAME=" + name + "\n");
		peer.Send("wait 2.5");
		peer.Send("press Play Online");
		peer.Send("wait 2");
		peer.Send("press Join");
		return peer;
	}

	public void Send(string command) {
		process.StandardInput.WriteLine(command);
	}

	// Keeps the game here running until the other player has printed the line (that ends so).
	public bool Saw(string line, float seconds = 15, string end = "") {
		return Game.Until(() => {
			lock (lines) {
				return lines.Exists(l => l != null && l.Contains(line) && l.EndsWith(end));
			}
		}, seconds);
	}

	// Asks for the screen until it holds a control with that text.
	public bool Shows(string text) {
		for (int i = 0; i < 10; i++) {
			Send("show");
			if (Saw("\"" + text + "\"", 1)) {
				return true;
			}
		}
		return false;
	}

	public void Dispose() {
		process.Kill();
		process.WaitForExit();
	}
}
