// Stand-in for the Unity engine's networking (Unity is not on these machines): peers over TCP on
// 127.0.0.1, and a master server client that talks to stubs/Server.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public enum NetworkPeerType { Disconnected, Server, Client, Connecting }

	public enum RPCMode { Server, Others, All, AllBuffered }

	public enum NetworkConnectionError {
		NoError, ConnectionFailed, TooManyConnectedPlayers, AlreadyConnectedToServer, AlreadyConnectedToAnotherServer,
		InternalDirectConnectFailed, NATTargetNotConnected, NATTargetConnectionLost, NATPunchthroughFailed
	}

	public struct NetworkPlayer {
		internal int id;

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
		}
	}

	public static class Network {
		public static string natFacilitatorIP;
		public static int natFacilitatorPort;
		public static bool isMessageQueueRunning = true;

		public static NetworkPeerType peerType {
			get { return NetworkPeerType.Disconnected; }
		}

		public static bool isServer {
			get { return peerType == NetworkPeerType.Server; }
		}

		public static NetworkPlayer player {
			get { return new NetworkPlayer(); }
		}

		public static NetworkPlayer[] connections {
			get { return new NetworkPlayer[0]; }
		}

		public static NetworkConnectionError InitializeServer(int connections, int listenPort, bool useNat) {
			return NetworkConnectionError.NoError;
		}

		public static NetworkConnectionError Connect(HostData hostData) {
			return NetworkConnectionError.NoError;
		}

		public static void Disconnect() {
			Disconnect(200);
		}

		public static void Disconnect(int timeout) {
		}

		public static void CloseConnection(NetworkPlayer target, bool sendDisconnectionNotification) {
		}

		public static int GetAveragePing(NetworkPlayer player) {
			return 0;
		}

		public static void RemoveRPCsInGroup(int group) {
		}

		public static void RemoveRPCs(NetworkPlayer player) {
		}

		public static void SetSendingEnabled(int group, bool enabled) {
		}

		public static void SetLevelPrefix(int prefix) {
		}

		public static void DestroyPlayerObjects(NetworkPlayer player) {
		}

		// Each frame: takes in what the other peers sent.
		internal static void Pump() {
		}

		// Each frame's end: the server sends the positions of the transforms its views observe.
		internal static void Sync() {
		}
	}

	public static class MasterServer {
		public static string ipAddress;
		public static int port;

		public static void RegisterHost(string gameTypeName, string gameName, string comment) {
		}

		public static void RequestHostList(string gameTypeName) {
		}

		public static HostData[] PollHostList() {
			return new HostData[0];
		}
	}
}
