// Stand-in for the Unity engine's networking (Unity is not on these machines): peers over TCP on
// 127.0.0.1, and a master server client that talks to stubs/Server.
// A message is an int length and then its bytes: a type byte and the type's fields. Socket threads
// only put what they read into a queue; Pump takes it in on the main thread.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine {
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

	/// <summary>
	/// Only three of Unity's modes exist here; Unity also has Server and OthersBuffered.
	/// </summary>
	public enum RPCMode { Others, All, AllBuffered }

	public enum NetworkConnectionError {
		NoError, ConnectionFailed, TooManyConnectedPlayers, AlreadyConnectedToServer, AlreadyConnectedToAnotherServer,
		InternalDirectConnectFailed, NATTargetNotConnected, NATTargetConnectionLost, NATPunchthroughFailed
	}

	public struct NetworkPlayer {
		internal int id;

		/// <summary>
		/// Every player reports the loopback address here, whereas Unity gives the player's own IP
		/// address.
		/// </summary>
		public string ipAddress {
			get { return "127.0.0.1"; }
		}

		public string externalIP {
			get { return "UNASSIGNED_SYSTEM_ADDRESS"; }
		}

		public override string ToString() {
			return id.ToString();
		}
	}

	public struct NetworkMessageInfo {
		public NetworkPlayer sender;
	}

	public class HostData {
		public string[] ip;
		public int port;
		public string gameName, comment;
		public int connectedPlayers, playerLimit;
	}

	public class NetworkView : Behaviour {
		public int group;
		public Component observed;

		public void RPC(string name, RPCMode mode, params object[] args) {
			Network.Send(this, name, mode, args);
		}
	}

	public static class Network {
		public static string natFacilitatorIP;
		public static int natFacilitatorPort;
		public static bool isMessageQueueRunning = true;

		// Message types.
		const byte Welcome = 1, Refuse = 2, Rpc = 3, Position = 4, Ping = 5, Pong = 6;

		class Peer {
			public int id;
			public TcpClient tcp;
			public double ping = -1;
		}

		static readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
		static readonly List<Peer> peers = new List<Peer>();
		static readonly List<(int group, int sender, byte[] message)> buffered = new List<(int, int, byte[])>();
		static readonly List<(Peer, byte[])> held = new List<(Peer, byte[])>();
		static readonly List<(int group, byte[] message, int except)> outbox = new List<(int, byte[], int)>();
		static readonly HashSet<int> disabledGroups = new HashSet<int>();
		static NetworkPeerType type;
		static TcpListener listener;
		static int session, myId, nextId = 1;
		internal static int maxConnections, listenPort;
		static string serverAddress;
		static long nextPing;

		public static NetworkPeerType peerType {
			get { return type; }
		}

		public static bool isServer {
			get { return peerType == NetworkPeerType.Server; }
		}

		public static NetworkPlayer player {
			get { return new NetworkPlayer { id = myId }; }
		}

		// On the server the connected clients, on a client the server.
		public static NetworkPlayer[] connections {
			get {
				if (type != NetworkPeerType.Server && type != NetworkPeerType.Client) {
					return new NetworkPlayer[0];
				}
				return peers.ConvertAll(p => new NetworkPlayer { id = p.id }).ToArray();
			}
		}

		/// <summary>
		/// useNat is ignored and the listener binds to the loopback address only, so no NAT
		/// punchthrough is tried and only this machine can connect, unlike Unity.
		/// </summary>
		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) {
			Reset();
			TcpListener l = new TcpListener(IPAddress.Loopback, listenPort);
			try {
				l.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
				l.Start();
			} catch (SocketException e) {
				Engine.Print("network: cannot listen on " + listenPort + ": " + e.Message);
				return NetworkConnectionError.ConnectionFailed;
			}
			listener = l;
			maxConnections = connections;
			Network.listenPort = listenPort;
			type = NetworkPeerType.Server;
			int s = session;
			Thread accept = new Thread(() => {
				try {
					while (true) {
						TcpClient c = l.AcceptTcpClient();
						Enqueue(s, () => Accepted(c));
					}
				} catch (Exception) {
				}
			});
			accept.IsBackground = true;
			accept.Start();
			Engine.Print("network: server initialized on " + listenPort);
			Enqueue(s, () => Engine.Broadcast("OnServerInitialized", null));
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(HostData hostData) {
			Reset();
			type = NetworkPeerType.Connecting;
			string ip = hostData.ip[0];
			int port = hostData.port, s = session;
			serverAddress = ip + ":" + port;
			Engine.Print("network: connecting to " + serverAddress);
			Task.Run(() => {
				TcpClient c = new TcpClient(AddressFamily.InterNetwork);
				try {
					c.NoDelay = true;
					c.Connect(IPAddress.Parse(ip), port);
					Enqueue(s, () => Connected(c));
				} catch (Exception) {
					c.Close();
					Enqueue(s, () => Failed(NetworkConnectionError.ConnectionFailed));
				}
			});
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect() {
			Disconnect(200);
		}

		// The server also gets OnDisconnectedFromServer, as in the engine.
		public static void Disconnect(int timeout) {
			// The timeout argument is ignored here; the sockets are shut at once.
			NetworkPeerType was = type;
			if (was == NetworkPeerType.Disconnected) {
				return;
			}
			if (was == NetworkPeerType.Server) {
				MasterServer.Unregister();
			}
			Reset();
			Engine.Print(was == NetworkPeerType.Server ? "network: server closed" : "network: disconnected from server");
			if (was != NetworkPeerType.Connecting) {
				Engine.Broadcast("OnDisconnectedFromServer", null);
			}
		}

		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) {
			// sendDisconnectionNotification is ignored in this stub; the client only sees its
			// connection end.
			if (!isServer) {
				Disconnect();
				return;
			}
			Peer p = peers.Find(x => x.id == target.id);
			if (p != null) {
				Shut(p);
				PlayerLeft(p);
			}
		}

		// A running average of the round trips of the pings sent each second, in ms; -1 before the
		// first answer.
		public static int GetAveragePing(NetworkPlayer player) {
			Peer p = peers.Find(x => x.id == player.id);
			return p == null ? -1 : (int)Math.Round(p.ping);
		}

		public static void RemoveRPCsInGroup(int group) {
			buffered.RemoveAll(b => b.group == group);
		}

		public static void RemoveRPCs(NetworkPlayer player) {
			buffered.RemoveAll(b => b.sender == player.id);
		}

		public static void SetSendingEnabled(int group, bool enabled) {
			if (enabled) {
				disabledGroups.Remove(group);
				foreach (var o in outbox.FindAll(o => o.group == group)) {
					outbox.Remove(o);
					Out(o.group, o.message, o.except);
				}
			} else {
				disabledGroups.Add(group);
			}
		}

		// Nothing to do: no message here carries a level prefix.
		public static void SetLevelPrefix(int prefix) {
		}

		// Nothing to do: this game makes no network objects (it never calls Network.Instantiate).
		public static void DestroyPlayerObjects(NetworkPlayer player) {
		}

		// Each frame: takes in what the other peers sent.
		internal static void Pump() {
			Flush();
			Action a;
			while (queue.TryDequeue(out a)) {
				a();
			}
			if ((type == NetworkPeerType.Server || type == NetworkPeerType.Client) && Stopwatch.GetTimestamp() >= nextPing) {
				nextPing = Stopwatch.GetTimestamp() + Stopwatch.Frequency;
				foreach (Peer p in peers.ToArray()) {
					Write(p, Pack(w => { w.Write(Ping); w.Write(Stopwatch.GetTimestamp()); }));
				}
			}
		}

		// Each frame's end: the server sends the positions of the transforms its views observe.
		internal static void Sync() {
			if (type != NetworkPeerType.Server || peers.Count == 0) {
				return;
			}
			foreach (NetworkView view in Object.FindObjectsOfType(typeof(NetworkView))) {
				Transform t = view.observed as Transform;
				if (t != null) {
					// Only the position travels, every frame, and the object is found by its name;
					// Unity also sends rotation and scale for an observed Transform, at
					// Network.sendRate, and addresses the view by its view ID.
					byte[] message = Pack(w => { w.Write(Position); w.Write(t.gameObject.name); WriteArg(w, t.position); });
					foreach (Peer p in peers.ToArray()) {
						Write(p, message);
					}
				}
			}
		}

		internal static void Enqueue(Action a) {
			queue.Enqueue(a);
		}

		// A socket's news counts only while the session that opened the socket lasts.
		static void Enqueue(int s, Action a) {
			queue.Enqueue(() => {
				if (s == session) {
					a();
				}
			});
		}

		static void Reset() {
			session++;
			foreach (Peer p in peers) {
				Shut(p);
			}
			if (listener != null) {
				listener.Stop();
			}
			listener = null;
			peers.Clear();
			buffered.Clear();
			held.Clear();
			outbox.Clear();
			disabledGroups.Clear();
			type = NetworkPeerType.Disconnected;
			myId = 0;
			nextId = 1;
			isMessageQueueRunning = true;
		}

		internal static void Send(NetworkView view, string method, RPCMode mode, object[] args) {
			byte[] message = Pack(w => {
				w.Write(Rpc);
				w.Write(myId);
				w.Write((byte)mode);
				w.Write(view.group);
				w.Write(view.gameObject.name);
				w.Write(method);
				w.Write(args.Length);
				foreach (object arg in args) {
					WriteArg(w, arg);
				}
			});
			if (isServer && mode == RPCMode.AllBuffered) {
				buffered.Add((view.group, myId, message));
			}
			Out(view.group, message, -1);
			if (mode == RPCMode.All || mode == RPCMode.AllBuffered) {
				Call(view.gameObject, method, args, myId);
			}
		}

		// An RPC to the other peers (the server: every client but `except`; a client: the server),
		// or kept while its group's sending is off.
		static void Out(int group, byte[] message, int except) {
			if (disabledGroups.Contains(group)) {
				outbox.Add((group, message, except));
			} else if (type == NetworkPeerType.Server || type == NetworkPeerType.Client) {
				foreach (Peer p in peers.ToArray()) {
					if (p.id != except) {
						Write(p, message);
					}
				}
			}
		}

		static void Accepted(TcpClient c) {
			c.NoDelay = true;
			Peer p = new Peer { tcp = c };
			Read(p);
			if (peers.Count >= maxConnections) {
				Engine.Print("network: refused a player: TooManyConnectedPlayers");
				Write(p, Pack(w => { w.Write(Refuse); w.Write((byte)NetworkConnectionError.TooManyConnectedPlayers); }));
				Shut(p);
				return;
			}
			p.id = nextId++;
			peers.Add(p);
			Write(p, Pack(w => { w.Write(Welcome); w.Write(p.id); }));
			foreach (var b in buffered) {
				Write(p, b.message);
			}
			Engine.Print("network: player " + p.id + " connected");
			MasterServer.Register();
			Engine.Broadcast("OnPlayerConnected", new NetworkPlayer { id = p.id });
		}

		static void Connected(TcpClient c) {
			Peer p = new Peer { id = 0, tcp = c };
			peers.Add(p);
			Read(p);
		}

		static void Failed(NetworkConnectionError error) {
			Engine.Print("network: failed to connect: " + error);
			Reset();
			Engine.Broadcast("OnFailedToConnect", error);
		}

		static void Closed(Peer p) {
			if (!peers.Contains(p)) {
				return;
			}
			if (isServer) {
				PlayerLeft(p);
			} else if (type == NetworkPeerType.Connecting) {
				Failed(NetworkConnectionError.ConnectionFailed);
			} else {
				Disconnect();
			}
		}

		static void PlayerLeft(Peer p) {
			peers.Remove(p);
			Engine.Print("network: player " + p.id + " disconnected");
			MasterServer.Register();
			Engine.Broadcast("OnPlayerDisconnected", new NetworkPlayer { id = p.id });
		}

		static void Received(Peer p, byte[] data) {
			BinaryReader r = new BinaryReader(new MemoryStream(data));
			byte kind = r.ReadByte();
			if (kind == Rpc || kind == Position) {
				if (!isMessageQueueRunning || held.Count > 0) {
					held.Add((p, data));
				} else {
					Take(p, data);
				}
			} else if (kind == Welcome) {
				myId = r.ReadInt32();
				type = NetworkPeerType.Client;
				Engine.Print("network: connected to " + serverAddress);
				Engine.Broadcast("OnConnectedToServer", null);
			} else if (kind == Refuse) {
				Failed((NetworkConnectionError)r.ReadByte());
			} else if (kind == Ping) {
				long sent = r.ReadInt64();
				Write(p, Pack(w => { w.Write(Pong); w.Write(sent); }));
			} else if (kind == Pong) {
				double ms = (Stopwatch.GetTimestamp() - r.ReadInt64()) * 1000.0 / Stopwatch.Frequency;
				p.ping = p.ping < 0 ? ms : (p.ping * 3 + ms) / 4;
			}
		}

		// Held messages go in order once the message queue runs again.
		static void Flush() {
			while (isMessageQueueRunning && held.Count > 0) {
				(Peer p, byte[] data) = held[0];
				held.RemoveAt(0);
				Take(p, data);
			}
		}

		static void Take(Peer p, byte[] data) {
			BinaryReader r = new BinaryReader(new MemoryStream(data));
			if (r.ReadByte() == Position) {
				GameObject target = GameObject.Find(r.ReadString());
				Vector3 position = (Vector3)ReadArg(r);
				if (target) {
					target.transform.position = position;
				}
				return;
			}
			int sender = r.ReadInt32();
			if (isServer) {
				// The sender is the connection it came on, whatever the message says.
				sender = p.id;
				BitConverter.GetBytes(sender).CopyTo(data, 1);
			}
			RPCMode mode = (RPCMode)r.ReadByte();
			int group = r.ReadInt32();
			string name = r.ReadString(), method = r.ReadString();
			object[] args = new object[r.ReadInt32()];
			for (int i = 0; i < args.Length; i++) {
				args[i] = ReadArg(r);
			}
			if (isServer && mode == RPCMode.AllBuffered) {
				buffered.Add((group, sender, data));
			}
			if (isServer) {
				Out(group, data, p.id);
			}
			Engine.Print("network: rpc " + method + " from " + sender);
			GameObject go = GameObject.Find(name);
			if (go) {
				Call(go, method, args, sender);
			} else {
				Engine.Print("network: no object " + name + " for rpc " + method);
			}
		}

		// Calls the method on each script of the object that has it with that many parameters, or
		// with one more that takes the NetworkMessageInfo.
		static void Call(GameObject go, string method, object[] args, int sender) {
			object[] withInfo = new List<object>(args) { new NetworkMessageInfo { sender = new NetworkPlayer { id = sender } } }.ToArray();
			foreach (Component c in go.components.ToArray()) {
				MethodInfo m = c is MonoBehaviour ? Array.Find(c.GetType().GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance),
					mi => mi.Name == method && (mi.GetParameters().Length == args.Length || mi.GetParameters().Length == withInfo.Length && mi.GetParameters()[args.Length].ParameterType == typeof(NetworkMessageInfo))) : null;
				if (m != null) {
					Engine.Run((MonoBehaviour)c, m, m.GetParameters().Length == args.Length ? args : withInfo);
				}
			}
		}

		static void WriteArg(BinaryWriter w, object arg) {
			if (arg is int) {
				w.Write((byte)0);
				w.Write((int)arg);
			} else if (arg is float) {
				w.Write((byte)1);
				w.Write((float)arg);
			} else if (arg is string) {
				w.Write((byte)2);
				w.Write((string)arg);
			} else {
				Vector3 v = (Vector3)arg;
				w.Write((byte)3);
				w.Write(v.x);
				w.Write(v.y);
				w.Write(v.z);
			}
		}

		static object ReadArg(BinaryReader r) {
			switch (r.ReadByte()) {
			case 0: return r.ReadInt32();
			case 1: return r.ReadSingle();
			case 2: return r.ReadString();
			default: return new Vector3(r.ReadSingle(), r.ReadSingle(), r.ReadSingle());
			}
		}

		static byte[] Pack(Action<BinaryWriter> write) {
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter(ms);
			write(w);
			w.Flush();
			return ms.ToArray();
		}

		// A failed write is left to the peer's reader, which sees the connection end.
		static void Write(Peer p, byte[] message) {
			byte[] frame = new byte[message.Length + 4];
			BitConverter.GetBytes(message.Length).CopyTo(frame, 0);
			message.CopyTo(frame, 4);
			try {
				p.tcp.GetStream().Write(frame, 0, frame.Length);
			} catch (Exception) {
			}
		}

		// Reads the peer's messages until its connection ends; then closes the socket.
		static void Read(Peer p) {
			int s = session;
			Thread reader = new Thread(() => {
				try {
					BinaryReader r = new BinaryReader(p.tcp.GetStream());
					while (true) {
						int length = r.ReadInt32();
						byte[] data = r.ReadBytes(length);
						if (data.Length < length) {
							break;
						}
						Enqueue(s, () => Received(p, data));
					}
				} catch (Exception) {
				}
				p.tcp.Close();
				Enqueue(s, () => Closed(p));
			});
			reader.IsBackground = true;
			reader.Start();
		}

		// Ends our side only, so what was written still arrives; the reader closes the socket when
		// the other side has closed too.
		static void Shut(Peer p) {
			try {
				p.tcp.Client.Shutdown(SocketShutdown.Send);
			} catch (Exception) {
			}
		}
	}

	// Talks HTTP straight to the stand-in master server (never through the proxy).
	public static class MasterServer {
		public static string ipAddress;
		public static int port;
		static readonly HttpClient http = new HttpClient(new HttpClientHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(5) };
		static string gameType, gameName, gameComment;
		static HostData[] hosts = new HostData[0];
		static Task posts = Task.CompletedTask;

		public static void RegisterHost(string gameTypeName, string gameName, string comment) {
			// No OnMasterServerEvent follows a registration here, unlike Unity, which reports
			// RegistrationSucceeded.
			gameType = gameTypeName;
			MasterServer.gameName = gameName;
			gameComment = comment;
			Engine.Print("network: registering " + gameName + " (" + comment + ") with the master server");
			Register();
		}

		public static void RequestHostList(string gameTypeName) {
			Fetch(Url("list?type=" + Uri.EscapeDataString(gameTypeName)));
		}

		public static HostData[] PollHostList() {
			return hosts;
		}

		// Sends the host as it is now (kept current as players come and go).
		internal static void Register() {
			if (gameType == null || !Network.isServer) {
				return;
			}
			Post("register", new Dictionary<string, string> {
				{ "type", gameType }, { "name", gameName }, { "comment", gameComment }, { "ip", "127.0.0.1" },
				{ "port", Network.listenPort.ToString() }, { "limit", (Network.maxConnections + 1).ToString() },
				{ "players", (Network.connections.Length + 1).ToString() }
			});
		}

		internal static void Unregister() {
			if (gameType != null) {
				Post("remove", new Dictionary<string, string> { { "ip", "127.0.0.1" }, { "port", Network.listenPort.ToString() } });
			}
			gameType = null;
		}

		static string Url(string path) {
			string address = Environment.GetEnvironmentVariable("MASTER_SERVER");
			return "http://" + (string.IsNullOrEmpty(address) ? "127.0.0.1:" + port : address) + "/master/" + path;
		}

		// Posts go one after another, so a removal never overtakes a registration.
		static void Post(string path, Dictionary<string, string> fields) {
			string url = Url(path);
			posts = posts.ContinueWith(_ => PostNow(url, fields)).Unwrap();
		}

		static async Task PostNow(string url, Dictionary<string, string> fields) {
			try {
				(await http.PostAsync(url, new FormUrlEncodedContent(fields))).EnsureSuccessStatusCode();
			} catch (Exception) {
				Network.Enqueue(Unreachable);
			}
		}

		static async void Fetch(string url) {
			try {
				string text = await http.GetStringAsync(url);
				List<HostData> list = new List<HostData>();
				foreach (string line in text.Split('\n')) {
					string[] f = line.Trim('\r').Split('|');
					if (f.Length >= 6) {
						list.Add(new HostData {
							ip = new[] { f[0] }, port = int.Parse(f[1]), gameName = f[2], comment = f[3],
							connectedPlayers = int.Parse(f[4]), playerLimit = int.Parse(f[5])
						});
					}
				}
				// The new list only replaces the old one; Unity also sends OnMasterServerEvent
				// with HostListReceived, which this stub never does.
				Network.Enqueue(() => hosts = list.ToArray());
			} catch (Exception) {
				Network.Enqueue(Unreachable);
			}
		}

		static void Unreachable() {
			Engine.Print("network: cannot reach the master server");
			Engine.Broadcast("OnFailedToConnectToMasterServer", NetworkConnectionError.ConnectionFailed);
		}
	}
}
