/*
 * Server browser. Awake points the master server and NAT facilitator at fixed endpoints. Start
 * scales the skin, removes a leftover NetworkLevelLoad and requests the host list now and every 5
 * seconds. OnGUI reads the cached list each frame and draws one row per host with a Join button,
 * which creates a new NetworkLevelLoad and connects. Connection failures come back through the two
 * failure handlers, which show text in the status box through statusMessage.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Join : MonoBehaviour {
	private float widthScale;
	private float heightScale;

	public Join() {
		widthScale = Screen.width / 480.0f;
		heightScale = Screen.height / 320.0f;
	}

	private GameObject button1;
	private GameObject button2;
	public GUISkin customSkin;
	private int windowSize;
	private bool waited = true;
	private string networkStatus = string.Empty;
	public GameObject networkLevelLoad;
	private GameObject networkLevelLoadOld;
	private Vector2 scrollViewVector = Vector2.zero;

	public void Awake() {
		// Awake runs before Start, so these endpoints are set before the first host-list request.
		MasterServer.ipAddress = "203.0.113.10";
		MasterServer.port = 23467;
		Network.natFacilitatorIP = "203.0.113.10";
		Network.natFacilitatorPort = 50006;
		Debug.Log("Master Server Info:" + MasterServer.ipAddress + ":" + MasterServer.port + ":" + staticV.gameName);
		// Dedicated-server builds keep running when unfocused; only they see the Host button.
		if (staticV.DediServer) {
			Application.runInBackground = true;
		} else {
			Application.runInBackground = false;
		}
	}

	public void Start() {
		customSkin.label.fontSize = (int)(21 * heightScale);
		customSkin.box.fontSize = (int)(17 * heightScale);
		customSkin.verticalScrollbar.fixedWidth = 35 * heightScale;
		customSkin.verticalScrollbarThumb.fixedWidth = 35 * heightScale;
		// Negative left and positive right overflow widen the thumb equally on both sides.
		customSkin.verticalScrollbarThumb.overflow.left = (int)(-5 * heightScale);
		customSkin.verticalScrollbarThumb.overflow.right = (int)(5 * heightScale);
		button1 = GameObject.Find("Button1");
		button2 = GameObject.Find("Button2");
		networkLevelLoadOld = GameObject.Find("NetworkLevelLoad(Clone)");
		if (networkLevelLoadOld) {
			Destroy(networkLevelLoadOld.gameObject);
		}
		refreshHostList();
		// Requests go out at once and then every 5 seconds; OnGUI only reads their results through
		// PollHostList.
		InvokeRepeating("refreshHostList", 5, 5);
	}

	public void OnGUI() {
		if (!MiraViaManager.showingMiraVia) {
			GUI.skin = customSkin;
			if (GUI.Button(new Rect(435 * widthScale, 0 * heightScale, 40 * heightScale, 40 * heightScale), "", "back")) {
				if (button1) {
					button1.audio.Play();
				}
				Application.LoadLevel("Menu");
			}
			if (staticV.DediServer) {
				if (GUI.Button(new Rect(400 * widthScale, 180 * heightScale, 80 * widthScale, 40 * heightScale), "Host")) {
					if (button1) {
						button1.audio.Play();
					}
					Application.LoadLevel("Host");
				}
			}
			if (networkStatus != string.Empty) {
				GUI.Box(new Rect(370 * widthScale, 70 * heightScale, 110 * widthScale, 70 * heightScale), networkStatus);
			}
			// Ban checks run after the box is drawn, so a ban message replaces any status and
			// appears from the next frame.
			if (staticV.fullBan == 1) {
				networkStatus = "You are fully banned";
			} else {
				if (staticV.tempBan) {
					networkStatus = "You are temporary banned";
				}
			}
			int i = 0;
			HostData[] hostData = MasterServer.PollHostList();
			// "Searching" is shown only when the list is empty and no status is shown.
			if (!(MasterServer.PollHostList().Length > 0) && networkStatus == string.Empty) {
				GUI.Label(new Rect(60 * widthScale, 115 * heightScale, 250 * widthScale, 45 * heightScale), "Searching for Games...");
			}
			// Content height comes from windowSize, which the loop below sets, so it lags one
			// frame. Rows are 55 apart, so three hosts give windowSize 165 and a height of 175
			// before scaling.
			scrollViewVector = GUI.BeginScrollView(new Rect(0 * widthScale, 0 * heightScale, 360 * widthScale, 275 * heightScale), scrollViewVector, new Rect(0 * widthScale, 0 * heightScale, 305 * widthScale, (10 + windowSize) * heightScale));
			foreach (HostData hosts in hostData) {
				GUI.Label(new Rect(0 * widthScale, (10 + i) * heightScale, 145 * widthScale, 45 * heightScale), hosts.comment);
				GUI.Label(new Rect(145 * widthScale, (10 + i) * heightScale, 95 * widthScale, 45 * heightScale), hosts.connectedPlayers + "/" + hosts.playerLimit);
				// A join needs the 2-second cooldown from wait to be over and no temporary ban.
				if (GUI.Button(new Rect(240 * widthScale, (10 + i) * heightScale, 75 * widthScale, 45 * heightScale), "Join") && waited && !staticV.tempBan) {
					StartCoroutine(statusMessage("Connecting to\n" + hosts.comment + ".."));
					networkLevelLoadOld = GameObject.Find("NetworkLevelLoad(Clone)");
					if (networkLevelLoadOld) {
						Destroy(networkLevelLoadOld.gameObject);
					}
					Instantiate(networkLevelLoad);
					Network.Connect(hosts);
					StartCoroutine(wait());
				}
				i += 55;
				windowSize = i;
			}
			GUI.EndScrollView();
		}
	}

	/// <summary>
	/// Clears the status and plays Button2, then shows the text half a second later, so repeated
	/// messages visibly blink.
	/// </summary>
	public IEnumerator statusMessage(string text) {
		networkStatus = string.Empty;
		if (button2) {
			button2.audio.Play();
		}
		yield return new WaitForSeconds(0.5f);
		networkStatus = text;
	}

	public IEnumerator wait() {
		waited = false;
		yield return new WaitForSeconds(2);
		waited = true;
	}

	public void refreshHostList() {
		MasterServer.RequestHostList(staticV.gameName);
	}

	public void OnFailedToConnect(NetworkConnectionError info) {
		// Turns the enum into its name for comparison; errors not listed leave the status
		// unchanged.
		string str = info + string.Empty;
		if (str == "ConnectionFailed") {
			StartCoroutine(statusMessage("Connection\nfailed"));
		} else if (str == "TooManyConnectedPlayers") {
			StartCoroutine(statusMessage("Server\nfull"));
		} else if (str == "AlreadyConnectedToServer") {
			StartCoroutine(statusMessage("Disconnect and try again"));
		} else if (str == "AlreadyConnectedToAnotherServer") {
			StartCoroutine(statusMessage("Disconnect and try again"));
		} else if (str == "InternalDirectConnectFailed") {
			StartCoroutine(statusMessage("Same Network error"));
		} else if (str == "NATTargetNotConnected") {
			StartCoroutine(statusMessage("Cannot\nconnect"));
		} else if (str == "NATTargetConnectionLost") {
			StartCoroutine(statusMessage("Cannot\nconnect"));
		} else if (str == "NATPunchthroughFailed") {
			StartCoroutine(statusMessage("Cannot\nconnect"));
		}
	}

	/// <summary>
	/// Reached when the host-list request cannot reach the master server.
	/// </summary>
	public void OnFailedToConnectToMasterServer(NetworkConnectionError info) {
		StartCoroutine(statusMessage("Server Offline or No Internet Connection"));
	}
}
