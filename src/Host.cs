/*
 * Hosting screen where the player picks a map, a player count and a port, then starts a server.
 * The choices stay in fields until Start is pressed. hostGame then copies them into staticV,
 * replaces any leftover NetworkLevelLoad clone with a new instance, starts the server and
 * registers it with the master server. The map name is registered as the comment that Join lists.
 */
using System;
using UnityEngine;

[Serializable]
public class Host : MonoBehaviour {
	private float widthScale;
	private float heightScale;

	public Host() {
		widthScale = Screen.width / 480.0f;
		heightScale = Screen.height / 320.0f;
	}

	private GameObject button1;
	private GameObject button2;
	public GUISkin customSkin;
	private string mapType = "None";
	private int playerAmount = 50;
	private int portNumber = 25006;
	private GameObject networkLevelLoadOld;
	public GameObject networkLevelLoad;

	public void Start() {
		// Fonts scale with height; a 640-pixel screen gives heightScale 2, so labels become 30.
		customSkin.label.fontSize = (int)(15 * heightScale);
		customSkin.box.fontSize = (int)(17 * heightScale);
		customSkin.button.fontSize = (int)(22 * heightScale);
		// Button1's audio is the click sound; each use checks it, since Find may return null.
		button1 = GameObject.Find("Button1");
		button2 = GameObject.Find("Button2");
	}

	public void OnGUI() {
		GUI.skin = customSkin;
		// Both sides use heightScale, so the back button stays square.
		if (GUI.Button(new Rect(435 * widthScale, 0 * heightScale, 40 * heightScale, 40 * heightScale), "", "back")) {
			if (button1) {
				button1.audio.Play();
			}
			Application.LoadLevel("Join");
		}
		// Start appears only after a map button has replaced "None".
		if (playerAmount > 0 && mapType != "None" && GUI.Button(new Rect(400 * widthScale, 60 * heightScale, 80 * widthScale, 40 * heightScale), "Start")) {
			if (button1) {
				button1.audio.Play();
			}
			hostGame();
		}
		GUI.Label(new Rect(5 * widthScale, 0 * heightScale, 150 * widthScale, 20 * heightScale), "Map: " + mapType);
		if (GUI.Button(new Rect(5 * widthScale, 20 * heightScale, 70 * widthScale, 40 * heightScale), "Keyboard")) {
			if (button1) {
				button1.audio.Play();
			}
			mapType = "Keyboard";
		}
		if (GUI.Button(new Rect(80 * widthScale, 20 * heightScale, 70 * widthScale, 40 * heightScale), "Drums")) {
			if (button1) {
				button1.audio.Play();
			}
			mapType = "Drums";
		}
		if (GUI.Button(new Rect(155 * widthScale, 20 * heightScale, 70 * widthScale, 40 * heightScale), "Bass")) {
			if (button1) {
				button1.audio.Play();
			}
			// The button reads "Bass" but stores "Bass Drop", and the stored string is what is
			// shown and registered.
			mapType = "Bass Drop";
		}
		if (GUI.Button(new Rect(230 * widthScale, 20 * heightScale, 70 * widthScale, 40 * heightScale), "Riffs")) {
			if (button1) {
				button1.audio.Play();
			}
			mapType = "Flappy Riffs";
		}
		GUI.Label(new Rect(5 * widthScale, 70 * heightScale, 150 * widthScale, 20 * heightScale), "Players: " + playerAmount);
		if (GUI.Button(new Rect(5 * widthScale, 90 * heightScale, 45 * widthScale, 40 * heightScale), "-")) {
			if (button1) {
				button1.audio.Play();
			}
			// Steps of 5, clamped to 2 through 99. From 5, a press gives 0, which is raised to 2,
			// and "+" then gives 7.
			playerAmount -= 5;
			if (playerAmount < 2) {
				playerAmount = 2;
			} else {
				if (playerAmount > 99) {
					playerAmount = 99;
				}
			}
		}
		if (GUI.Button(new Rect(65 * widthScale, 90 * heightScale, 45 * widthScale, 40 * heightScale), "+")) {
			if (button1) {
				button1.audio.Play();
			}
			playerAmount += 5;
			if (playerAmount < 2) {
				playerAmount = 2;
			} else {
				if (playerAmount > 99) {
					playerAmount = 99;
				}
			}
		}
		GUI.Label(new Rect(5 * widthScale, 150 * heightScale, 150 * widthScale, 20 * heightScale), "Port: " + portNumber);
		if (GUI.Button(new Rect(5 * widthScale, 170 * heightScale, 45 * widthScale, 40 * heightScale), "-")) {
			if (button1) {
				button1.audio.Play();
			}
			// Only the five ports from 25006 to 25010 can be chosen.
			portNumber -= 1;
			if (portNumber < 25006) {
				portNumber = 25006;
			} else {
				if (portNumber > 25010) {
					portNumber = 25010;
				}
			}
		}
		if (GUI.Button(new Rect(65 * widthScale, 170 * heightScale, 45 * widthScale, 40 * heightScale), "+")) {
			if (button1) {
				button1.audio.Play();
			}
			portNumber += 1;
			if (portNumber < 25006) {
				portNumber = 25006;
			} else {
				if (portNumber > 25010) {
					portNumber = 25010;
				}
			}
		}
	}

	public void hostGame() {
		staticV.MapType = mapType;
		staticV.PortNumber = portNumber;
		staticV.PlayerAmount = playerAmount;
		// Removing any clone left from an earlier session keeps a single NetworkLevelLoad.
		networkLevelLoadOld = GameObject.Find("NetworkLevelLoad(Clone)");
		if (networkLevelLoadOld) {
			Destroy(networkLevelLoadOld.gameObject);
		}
		Instantiate(networkLevelLoad);
		// The host counts as one player, so a limit of 50 allows 49 incoming connections.
		Network.InitializeServer(playerAmount - 1, portNumber, false);
		MasterServer.RegisterHost(staticV.gameName, "developer", mapType);
	}
}
