/*
 * Draws an in-game chat panel with Send and Quit controls, sends messages to other peers through
 * legacy networking RPCs, and runs slash and "++ " commands on every peer that receives them.
 * OnGUI collects the typed text, filters it through checkWords and checkDev, and sends it.
 * ApplyGlobalChatText either appends a display entry or, for command messages, acts when the
 * command names the local player. FixedUpdate advances the playtime counter and the cooldown that
 * limits giving rep, and pleaseWait blocks the Send button between messages. On a dedicated
 * server, Start switches to the "Developer" identity, and OnGUI adds an admin window for changing
 * maps and kicking players.
 */
using System;
using UnityEngine;

[Serializable]
public class Chat : MonoBehaviour
{

	private GameObject button1;

	private GameObject button2;

	public GUISkin customSkin;

	private float widthScale;

	private float heightScale;

	private string previousInput;

	private string inputField;

	private System.Collections.ArrayList entries;

	private bool waited;

	private int charLimit;

	private int windowSize;

	private bool showChat;

	private bool quitMenu;

	private SaveAndLoad saveAndLoad;

	public float waitTimeChat;

	private float repTimeout;

	private float waitTimeRep;

	private iAdLogin IAdLogin;

	public GUIStyle style;

	private float waitTime;

	private Rect windowRect;

	private NetworkLevelLoad networkLL;

	private float timer;

	public Chat()
	{
		// Both scales are relative to a 480x320 reference layout, and every Rect multiplies its
		// design coordinates by them. On a 960x640 screen both are 2, so a 40x40 button becomes
		// 80x80. They are computed once here, so later resolution changes are not picked up.
		widthScale = Screen.width / 480f;
		heightScale = Screen.height / 320f;
		previousInput = string.Empty;
		inputField = string.Empty;
		entries = new System.Collections.ArrayList();
		// waited starts true so the first Send is allowed without waiting.
		waited = true;
		charLimit = 20;
		waitTimeChat = 3f;
		// Seconds a player must wait between "++ " rep gifts. repTimeout counts down from this
		// value.
		waitTimeRep = 60f;
		// Scratch value for the /wait and /waitcam commands. 99 is also the largest value those
		// commands accept.
		waitTime = 99f;
		windowRect = new Rect(0f * widthScale, 40f * heightScale, 480f * widthScale, 280f * heightScale);
	}

	public virtual void Start()
	{
		// Font sizes scale with heightScale only; at 640 pixels tall, 19 * 2 gives 38. customSkin
		// needs at least 14 custom styles, or the indexing below throws.
		customSkin.label.fontSize = (int)(19f * heightScale);
		customSkin.button.fontSize = (int)(19f * heightScale);
		customSkin.textField.fontSize = (int)(16f * heightScale);
		customSkin.customStyles[2].fontSize = (int)(14f * heightScale);
		customSkin.customStyles[11].fontSize = (int)(14f * heightScale);
		customSkin.customStyles[11].fontSize = (int)(14f * heightScale);
		customSkin.customStyles[12].fontSize = (int)(14f * heightScale);
		customSkin.customStyles[13].fontSize = (int)(14f * heightScale);
		// Button1 and Button2 may be absent, which the null checks before their audio calls allow.
		// SaveAndLoad and iAdLoginManager must be found, because GetComponent is called directly
		// on the lookup result.
		button1 = GameObject.Find("Button1");
		button2 = GameObject.Find("Button2");
		saveAndLoad = (SaveAndLoad)GameObject.Find("SaveAndLoad").GetComponent(typeof(SaveAndLoad));
		IAdLogin = (iAdLogin)GameObject.Find("iAdLoginManager").GetComponent(typeof(iAdLogin));
		// Resumes the playtime counter from the stored total, so FixedUpdate keeps adding to it.
		timer = staticV.timePlayed;
		// The dedicated server posts as "Developer" with a 40-character limit. It also needs
		// NetworkLevelLoad(Clone) so DoMyWindow can switch maps.
		if (staticV.DediServer)
		{
			inputField = "Developer";
			staticV.name = "Developer";
			charLimit = 40;
			networkLL = (NetworkLevelLoad)GameObject.Find("NetworkLevelLoad(Clone)").GetComponent(typeof(NetworkLevelLoad));
		}
		else if (staticV.name == "  " || staticV.name == " " || staticV.name == "  ")
		{
			// Names made only of spaces are replaced with "anonymous".
			staticV.name = "anonymous";
			inputField = "anonymous";
		}
		else
		{
			inputField = staticV.name;
		}
		// The remaining rep cooldown is carried through staticV, so it continues from where it
		// stopped.
		repTimeout = staticV.repTimeoutStatic;
	}

	public virtual void FixedUpdate() //Unity calls this
	{
		// The cap keeps the float counter from growing without limit. staticV.timePlayed receives
		// the truncated whole seconds.
		if (timer < 999999999999.0)
		{
			timer += Time.deltaTime;
			staticV.timePlayed = (int)timer;
		}
		// The countdown runs only while repTimeout is in the range (0, waitTimeRep]. OnGUI treats
		// a value of 0 or less as ready. After a rep gift it is 60, and it reaches 0 after 60
		// seconds of fixed steps.
		if ((repTimeout <= waitTimeRep) && (repTimeout > 0))
		{
			repTimeout -= Time.deltaTime;
			staticV.repTimeoutStatic = (int)repTimeout;
		}
	}

	public virtual void OnGUI()
	{
		// While the MiraVia overlay is showing, nothing is drawn, including the chat toggle.
		if (MiraViaManager.showingMiraVia)
		{
			return;
		}
		GUI.skin = customSkin;
		if (GUI.Button(new Rect(440f * widthScale, 0f * heightScale, 40f * widthScale, 40f * heightScale), "Chat"))
		{
			if (button1 != null)
			{
				button1.audio.Play();
			}
			if (showChat)
			{
				CloseChatWindow();
			}
			else
			{
				// Opening the panel clears the field, which until then holds the player name set
				// in Start.
				showChat = true;
				inputField = string.Empty;
			}
		}
		if (!showChat)
		{
			return;
		}
		if (staticV.DediServer)
		{
			// Only the dedicated server draws the admin window. GUI.Window calls DoMyWindow and
			// returns the rectangle, possibly moved by dragging, which is stored back into
			// windowRect.
			windowRect = GUI.Window(0, windowRect, DoMyWindow, "Admin");
		}
		// The content height uses windowSize from the previous frame, because windowSize is reset
		// and recounted after BeginScrollView. Each entry adds 20 design units, so 12 entries give
		// 240 * heightScale. The scroll position is always Vector2.zero, so the list is shown from
		// the top.
		GUI.BeginScrollView(new Rect(320f * widthScale, 45f * heightScale, 160f * widthScale, 235f * heightScale), Vector2.zero, new Rect(0f, 0f, 145f * widthScale, windowSize * heightScale));
		windowSize = 0;
		foreach (ChatEntry entry in entries)
		{
			Rect rect = new Rect(0f, windowSize * heightScale, 145f * widthScale, 20f * heightScale);
			// System entries (mineA) get a "System: " prefix and the custom style. Received
			// entries use the style without a prefix. Own entries use the default label style, and
			// their text already carries the player name.
			if (entry.mineA)
			{
				GUI.Label(rect, entry.sender + ": " + entry.text, style);
			}
			else if (!entry.mine)
			{
				GUI.Label(rect, entry.text, style);
			}
			else
			{
				GUI.Label(rect, entry.text);
			}
			windowSize += 20;
		}
		GUI.EndScrollView();
		// charLimit caps the typed length: 20 normally, 40 on the dedicated server.
		inputField = GUI.TextField(new Rect(320f * widthScale, 0f * heightScale, 120f * widthScale, 20f * heightScale), inputField, charLimit);
		// While the quit prompt is up, its label covers the text field, and the early return skips
		// the Quit and Send buttons.
		if (quitMenu)
		{
			GUI.Label(new Rect(320f * widthScale, 0f * heightScale, 120f * widthScale, 20f * heightScale), "Leave the game?");
			if (GUI.Button(new Rect(320f * widthScale, 20f * heightScale, 60f * widthScale, 20f * heightScale), "Yes"))
			{
				if (button2 != null)
				{
					button2.audio.Play();
				}
				quitMenu = false;
				if (saveAndLoad != null)
				{
					// The game is saved before disconnecting from the network.
					saveAndLoad.saveGame();
				}
				Network.Disconnect();
			}
			if (GUI.Button(new Rect(380f * widthScale, 20f * heightScale, 60f * widthScale, 20f * heightScale), "No"))
			{
				quitMenu = false;
			}
			return;
		}
		if (GUI.Button(new Rect(380f * widthScale, 20f * heightScale, 60f * widthScale, 20f * heightScale), "Quit"))
		{
			if (button2 != null)
			{
				button2.audio.Play();
			}
			quitMenu = true;
		}
		// The button is still drawn during the cooldown, but the && test ignores its clicks until
		// pleaseWait sets waited again.
		if (GUI.Button(new Rect(320f * widthScale, 20f * heightScale, 60f * widthScale, 20f * heightScale), "Send") && waited)
		{
			// Filtering runs before the repeat check, so text that differs only in letter case
			// from the last message (for example "Hi" after "hi") counts as a repeat. checkDev
			// does nothing on the server.
			if (!staticV.DediServer)
			{
				checkWords();
			}
			checkDev();
			// Empty text and exact repeats of the last sent text are dropped without starting the
			// cooldown.
			if ((inputField != string.Empty) && (inputField != previousInput))
			{
				if (button1 != null)
				{
					button1.audio.Play();
				}
				previousInput = inputField;
				// Commands go to all peers, including this one, with code 3, so every client
				// checks them for itself. The server's "Developer: " prefix is what unlocks kick,
				// ban and wait on the receivers. A "++ " message is sent only when the rep
				// cooldown has expired, and sending it restarts the cooldown at 60 seconds.
				// Otherwise nothing is sent, but the text is still recorded as previous and the
				// chat wait still starts.
				if (inputField.StartsWith("/") || inputField.StartsWith("++ "))
				{
					if (!inputField.StartsWith("++ ") || (repTimeout <= 0))
					{
						if (inputField.StartsWith("++ "))
						{
							repTimeout = waitTimeRep;
						}
						networkView.RPC("ApplyGlobalChatText", RPCMode.All, staticV.DediServer ? "Developer: " + inputField : inputField, 3);
					}
				}
				else
				{
					// Plain chat goes to the other peers as code 0 and is added locally as code 1,
					// so the sender's copy is marked as its own.
					networkView.RPC("ApplyGlobalChatText", RPCMode.Others, staticV.name + ": " + inputField, 0);
					ApplyGlobalChatText(staticV.name + ": " + inputField, 1);
				}
				inputField = string.Empty;
				// Blocks Send for waitTimeChat seconds; the dedicated server is exempt.
				StartCoroutine(pleaseWait());
			}
		}
	}

	public virtual void CloseChatWindow()
	{
		showChat = false;
		inputField = string.Empty;
	}

	/// <summary>
	/// Each map button sets staticV.MapType and then asks NetworkLevelLoad to reload. Without
	/// networkLL, only the static value changes. The "button1" style must exist in the active skin.
	/// </summary>
	public virtual void DoMyWindow(int windowID)
	{
		GUILayout.BeginVertical();
		GUILayout.BeginHorizontal();
		if (GUILayout.Button("Drums", "button1"))
		{
			staticV.MapType = "Drums";
			Debug.Log("restarting map");
			if (networkLL != null)
			{
				networkLL.LevelLoad();
			}
		}
		if (GUILayout.Button("Keyboard", "button1"))
		{
			staticV.MapType = "Keyboard";
			Debug.Log("keyboard map");
			if (networkLL != null)
			{
				networkLL.LevelLoad();
			}
		}
		if (GUILayout.Button("Bass", "button1"))
		{
			staticV.MapType = "Bass Drop";
			Debug.Log("bass drop map");
			if (networkLL != null)
			{
				networkLL.LevelLoad();
			}
		}
		if (GUILayout.Button("Riffs", "button1"))
		{
			staticV.MapType = "Flappy Riffs";
			Debug.Log("flappy riffs map");
			if (networkLL != null)
			{
				networkLL.LevelLoad();
			}
		}
		GUILayout.EndHorizontal();
		// One kick button per connection, labelled with its average ping. Passing true to
		// CloseConnection sends a disconnect notification to that player.
		for (int i = 0; i < Network.connections.Length; i++)
		{
			if (GUILayout.Button("Kick P" + Network.connections[i] + ": Ping- " + Network.GetAveragePing(Network.connections[i]) + " ms", "button1"))
			{
				Debug.Log("kicking: " + Network.connections[i].ipAddress);
				Network.CloseConnection(Network.connections[i], true);
			}
		}
		GUILayout.EndVertical();
	}

	public virtual void checkWords()
	{
		// Lowercases ASCII A–Z so that the all-lowercase patterns below match regardless of case.
		// As a side effect, the whole message is lowercased.
		inputField = inputField.Replace("A", "a");
		inputField = inputField.Replace("B", "b");
		inputField = inputField.Replace("C", "c");
		inputField = inputField.Replace("D", "d");
		inputField = inputField.Replace("E", "e");
		inputField = inputField.Replace("F", "f");
		inputField = inputField.Replace("G", "g");
		inputField = inputField.Replace("H", "h");
		inputField = inputField.Replace("I", "i");
		inputField = inputField.Replace("J", "j");
		inputField = inputField.Replace("K", "k");
		inputField = inputField.Replace("L", "l");
		inputField = inputField.Replace("M", "m");
		inputField = inputField.Replace("N", "n");
		inputField = inputField.Replace("O", "o");
		inputField = inputField.Replace("P", "p");
		inputField = inputField.Replace("Q", "q");
		inputField = inputField.Replace("R", "r");
		inputField = inputField.Replace("S", "s");
		inputField = inputField.Replace("T", "t");
		inputField = inputField.Replace("U", "u");
		inputField = inputField.Replace("V", "v");
		inputField = inputField.Replace("W", "w");
		inputField = inputField.Replace("X", "x");
		inputField = inputField.Replace("Y", "y");
		inputField = inputField.Replace("Z", "z");
		// A fixed word-for-word substitution list, applied in order. Each Replace works on the
		// previous result and also matches inside longer words, so an earlier replacement can
		// create or break a later match.
		inputField = inputField.Replace("penis", "pasta");
		inputField = inputField.Replace("vagina", "oreo");
		inputField = inputField.Replace("asshole", "bottom");
		inputField = inputField.Replace("fuck", "love");
		inputField = inputField.Replace("bitch", "bunny");
		inputField = inputField.Replace("shit", "poo");
		inputField = inputField.Replace("cock", "cake");
		inputField = inputField.Replace("twat", "fish");
		inputField = inputField.Replace("slut", "stig");
		inputField = inputField.Replace("dick", "sock");
		inputField = inputField.Replace("cunt", "nice");
		inputField = inputField.Replace("nigga", "bro");
		inputField = inputField.Replace("nigger", "pony");
		inputField = inputField.Replace("pussy", "kitty");
		inputField = inputField.Replace("bastard", "sausage");
		inputField = inputField.Replace("fag", "pug");
		inputField = inputField.Replace("gay", "joy");
		// Braces and backslashes are always replaced with other symbols.
		inputField = inputField.Replace("{", "*");
		inputField = inputField.Replace("}", "*");
		inputField = inputField.Replace("\\", "%");
		inputField = inputField.Replace("sex", "ham");
		inputField = inputField.Replace("s h i t", "butter");
		inputField = inputField.Replace("b i t c h", "bacon");
		inputField = inputField.Replace("f u c k", "potato");
		inputField = inputField.Replace("fk ", "lol");
		inputField = inputField.Replace("fuk", "eat");
		inputField = inputField.Replace("fck", "pea");
		inputField = inputField.Replace("whore", "party");
		inputField = inputField.Replace("c u n t", "alien");
		inputField = inputField.Replace("negro", "calm");
		inputField = inputField.Replace("niga", "wind");
		inputField = inputField.Replace("weed", "mud");
		inputField = inputField.Replace("sperm", "flower");
		inputField = inputField.Replace("bich", "ball");
		// Runs of four identical characters collapse into one. Replace scans left to right without
		// overlaps, so eight w's become "ww".
		inputField = inputField.Replace("****", "#");
		inputField = inputField.Replace("$$$$", "€");
		inputField = inputField.Replace("%%%%", "§");
		inputField = inputField.Replace("wwww", "w");
		inputField = inputField.Replace("mmmm", "m");
		inputField = inputField.Replace("oooo", "o");
	}

	public virtual void checkDev()
	{
		// Keeps clients from typing the word the server uses as its prefix. checkWords has already
		// lowercased client text, and the spaced variants also remove the adjacent space, so "hi
		// developer x" becomes "hiimposter x".
		if (!staticV.DediServer)
		{
			inputField = inputField.Replace("Developer", "imposter");
			inputField = inputField.Replace(" developer", "imposter");
			inputField = inputField.Replace("developer ", "imposter");
			inputField = inputField.Replace("developer:", "imposter");
			inputField = inputField.Replace("developer", "imposter");
		}
	}

	/// <summary>
	/// Both the RPC target and a local call. Codes: 0 received chat, 1 own chat, 2 system notice, 3
	/// command (never listed). Any other code adds an entry with default flags. info keeps its
	/// default when the method is called locally.
	/// </summary>
	[RPC]
	public virtual void ApplyGlobalChatText(string str, int mine, NetworkMessageInfo info = default(NetworkMessageInfo))
	{
		ChatEntry entry = new ChatEntry();
		entry.text = str;
		if (mine == 2)
		{
			entry.sender = "System";
			entry.mineA = true;
			entry.mine = false;
		}
		else if (mine == 1)
		{
			entry.sender = "me";
			entry.mine = true;
			entry.mineA = false;
		}
		else if (mine == 0)
		{
			entry.sender = "not me";
			entry.mine = false;
			entry.mineA = false;
		}
		// Only the server (player 0) gives the developer's commands.
		else if ((mine == 3) && (!str.Contains("Developer: ") || (info.sender.ToString() == "0")))
		{
			// Each branch strips its prefix and compares what remains with the local name, so only
			// the named player acts. "Developer: /kick bob" disconnects only the client named
			// "bob".
			if (str.Contains("Developer: /kick "))
			{
				Debug.Log("killing *&^%£$£%");
				str = str.Replace("Developer: /kick ", string.Empty);
				Debug.Log(str);
				if (str == staticV.name)
				{
					Debug.Log(staticV.name + " detected to be kicked");
					// The notice is broadcast as code 2 before disconnecting, so the other peers
					// see it.
					networkView.RPC("ApplyGlobalChatText", RPCMode.All, "Kicked " + str, 2);
					Network.Disconnect(200);
				}
			}
			else if (str.Contains("Developer: /ban "))
			{
				str = str.Replace("Developer: /ban ", string.Empty);
				if (str == staticV.name)
				{
					Debug.Log(staticV.name + " detected to be tempbanned");
					staticV.tempBan = true;
					networkView.RPC("ApplyGlobalChatText", RPCMode.All, "Temp banned " + str, 2);
					Network.Disconnect(200);
				}
			}
			else if (str.Contains("Developer: /fullban "))
			{
				str = str.Replace("Developer: /fullban ", string.Empty);
				if (str == staticV.name)
				{
					Debug.Log("detected, perm ban");
					staticV.fullBan = 1;
					// Stored in PlayerPrefs, so the flag outlasts the session.
					PlayerPrefs.SetInt("FULLBAN", staticV.fullBan);
					networkView.RPC("ApplyGlobalChatText", RPCMode.All, "Fully banned " + str, 2);
					Network.Disconnect(200);
				}
			}
			else if (str.Contains("Developer: /wait "))
			{
				str = str.Replace("Developer: /wait ", string.Empty);
				waitTime = 99f;
				// Text that cannot be parsed, or values outside 0.1–99, leave the setting
				// unchanged. "/wait 5" sets a 5-second Send cooldown on every client that receives
				// the command.
				if (float.TryParse(str, out waitTime) && waitTime >= 0.1f && waitTime <= 99f)
				{
					Debug.Log("setting time" + waitTime);
					waitTimeChat = waitTime;
					ApplyGlobalChatText("Chat wait time " + waitTimeChat + "s", 2);
				}
			}
			else if (str.Contains("Developer: /waitcam "))
			{
				str = str.Replace("Developer: /waitcam ", string.Empty);
				waitTime = 99f;
				if (float.TryParse(str, out waitTime) && waitTime >= 0.1f && waitTime <= 99f)
				{
					Debug.Log("setting time Cam" + waitTime);
					// Calls WaitTimeTouch on the components of the main camera's GameObject; Drums
					// defines a method with this name.
					Camera.main.SendMessage("WaitTimeTouch", waitTime);
					ApplyGlobalChatText("Touch wait time " + waitTime + "s", 2);
				}
			}
			else if (str.Contains("/rep "))
			{
				Debug.Log("detected, rep " + str);
				str = str.Replace("/rep ", string.Empty);
				if (str == staticV.name)
				{
					Debug.Log("detected, sending rep");
					networkView.RPC("ApplyGlobalChatText", RPCMode.All, staticV.name + " has " + staticV.rep + " Rep", 2);
					if (saveAndLoad != null)
					{
						saveAndLoad.saveGame();
					}
				}
			}
			else if (str.Contains("/time "))
			{
				Debug.Log("detected, time " + str);
				str = str.Replace("/time ", string.Empty);
				if (str == staticV.name)
				{
					Debug.Log("detected, sending time");
					networkView.RPC("ApplyGlobalChatText", RPCMode.All, staticV.name + " has " + staticV.timePlayed + " total time", 2);
				}
			}
			else if (str.Contains("/adInt"))
			{
				// The ad commands act on every receiving peer, whatever name follows them.
				Debug.Log("detected ad Int " + str);
				if (IAdLogin != null)
				{
					IAdLogin.createInt();
				}
			}
			else if (str.Contains("/adBanner"))
			{
				Debug.Log("detected ad Banner " + str);
				if (IAdLogin != null)
				{
					IAdLogin.createBanner();
				}
			}
			else if (str.Contains("++ "))
			{
				Debug.Log("detected, give rep " + str);
				str = str.Replace("++ ", string.Empty);
				if (str == staticV.name)
				{
					Debug.Log("detected, giving rep");
					staticV.rep++;
					networkView.RPC("ApplyGlobalChatText", RPCMode.All, "1 Rep given to " + staticV.name, 2);
				}
			}
		}
		// Code 3 messages are never listed. Replies they trigger arrive as separate code 2
		// entries.
		if (mine != 3)
		{
			entries.Add(entry);
		}
	}

	/// <summary>
	/// Clears waited, and the server sets it again at once. Other clients wait waitTimeChat seconds
	/// of scaled game time first.
	/// </summary>
	public virtual System.Collections.IEnumerator pleaseWait()
	{
		waited = false;
		if (staticV.DediServer)
		{
			waited = true;
			yield break;
		}
		yield return new WaitForSeconds(waitTimeChat);
		waited = true;
	}
}
