/*
 * Runs a networked tap game in which only the server moves two objects each physics step: object1
 * sinks steadily and is lifted by taps, while object2 slides left at a random speed and is
 * respawned at the right. When object1 sinks to -10 the round resets: the score goes to zero, and
 * a new best is stored in staticV, saved through SaveAndLoad and sent to other peers with
 * setStats2. Taps come from an invisible GUI button. playEvent marks the touch, sends networkEvent
 * to the others, and after waitTimeTouch lifts object1 on the server. Clients only mirror the
 * score, sounds and object2gui visibility.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class FlappyRiffs : MonoBehaviour {
	public GUISkin customSkin;
	private float widthScale;
	private float heightScale;

	public FlappyRiffs() {
		// Maps a 480 by 320 layout onto the real screen; a 960 by 640 screen gives 2 and 2, so
		// every Rect in OnGUI doubles.
		widthScale = Screen.width / 480.0f;
		heightScale = Screen.height / 320.0f;
	}

	public GameObject[] sounds;
	/// <summary>
	/// False while playEvent runs, so a second tap within waitTimeTouch is ignored.
	/// </summary>
	private bool waited = true;
	private int numbers;
	private Vector3 mousePosition;
	public GameObject myGUITexture;
	public GameObject othersGUITexture;
	public GameObject object1;
	public GameObject object2;
	public GameObject object2gui;
	public int score = 0;
	public int scoreHighest = 0;
	public int lives = 3;
	/// <summary>
	/// Set once in Awake; it decides whether this instance runs the movement in FixedUpdate and
	/// applies lifts.
	/// </summary>
	private bool IsServer = false;
	/// <summary>
	/// Leftward step of object2 per FixedUpdate, drawn in spawn from the current min and max; the
	/// score tiers only change that range, so a new speed takes effect at the next spawn.
	/// </summary>
	private float fallSpeed = 0.05f;
	private float fallSpeedMin = 0.05f;
	private float fallSpeedMax = 0.25f;
	private float fallSpeedGuitar = 0.05f;
	public float waitTimeTouch = 0.3f;
	public SaveAndLoad saveAndLoad;

	public void Awake() {
		if (Network.isServer) {
			IsServer = true;
		}
		scoreHighest = staticV.scoreHighestFlappyRiffs;
	}

	/// <summary>
	/// Changes the delay that playEvent and networkEvent wait before parking the touch markers and,
	/// on the server, applying the lift.
	/// </summary>
	public void WaitTimeTouch(float waitTime) {
		Debug.Log("remotely changed touch time");
		waitTimeTouch = waitTime;
	}

	public void FixedUpdate() {
		if (IsServer) {
			Vector3 position2 = object2.transform.position;
			position2.x = position2.x - fallSpeed;
			object2.transform.position = position2;
			// spawn runs before score is zeroed, so the respawned object2 still uses the speed
			// range of the tier just reached.
			if (object1.transform.position.y <= -10) {
				spawn();
				sounds[1].audio.Play();
				if (score > scoreHighest) {
					scoreHighest = score;
					staticV.scoreHighestFlappyRiffs = scoreHighest;
					if (saveAndLoad) {
						saveAndLoad.saveGame();
					}
					// Only a new best is broadcast; receivers save it only if it beats their own.
					networkView.RPC("setStats2", RPCMode.Others, scoreHighest);
				}
				score = 0;
				// Sound 0 means silence, because setStats1 plays only when Sound is above 0.
				networkView.RPC("setStats1", RPCMode.Others, score, 0);
				Vector3 position1 = object1.transform.position;
				position1.y = 2;
				object1.transform.position = position1;
			} else {
				Vector3 position1 = object1.transform.position;
				position1.y = position1.y - fallSpeedGuitar;
				object1.transform.position = position1;
			}
			// object2 spawns at x 23, so this shows object2gui once it has moved in; it is hidden
			// below -21 and respawned below -22.
			if (object2.transform.position.x > 21 && object2.transform.position.x < 22) {
				object2gui.renderer.enabled = true;
			} else if (object2.transform.position.x < -21) {
				object2gui.renderer.enabled = false;
			}
			if (object2.transform.position.x < -22) {
				spawn();
			} else {
				// Speed tiers by score: up to 15, 16 to 30, 31 to 45, above 45. For example, a
				// score of 31 gives object2 speeds of 0.25 to 0.6 and makes object1 sink 0.16 per
				// step.
				if (score > 45) {
					fallSpeedMin = 0.3f;
					fallSpeedMax = 0.7f;
					fallSpeedGuitar = 0.25f;
				} else if (score > 30) {
					fallSpeedMin = 0.25f;
					fallSpeedMax = 0.6f;
					fallSpeedGuitar = 0.16f;
				} else if (score > 15) {
					fallSpeedMin = 0.2f;
					fallSpeedMax = 0.5f;
					fallSpeedGuitar = 0.11f;
				} else {
					fallSpeedMin = 0.05f;
					fallSpeedMax = 0.25f;
					fallSpeedGuitar = 0.05f;
				}
			}
		} else {
			// Clients show object2gui over the wider window from 17 to 22 and hide it at 22 or
			// beyond.
			if (object2.transform.position.x < 22) {
				if (object2.transform.position.x > 17 && object2.transform.position.x < 22) {
					object2gui.renderer.enabled = true;
				} else if (object2.transform.position.x < -21) {
					object2gui.renderer.enabled = false;
				}
			} else {
				object2gui.renderer.enabled = false;
			}
		}
	}

	public void spawn() {
		// The integer Range excludes its max, so the height is -6 to 8.
		int random = UnityEngine.Random.Range(-6, 9);
		object2.transform.position = new Vector3(23, random, 4.9f);
		fallSpeed = UnityEngine.Random.Range(fallSpeedMin, fallSpeedMax);
	}

	public void scoreUp() {
		score += 1;
		// Gives 2 to 12 and indexes sounds directly, so sounds needs at least 13 entries; index 1
		// is used for round-end sounds.
		int rnd = UnityEngine.Random.Range(2, 13);
		networkView.RPC("setStats1", RPCMode.Others, score, rnd);
		playRandom(rnd);
	}

	public void playRandom(int number) {
		sounds[number].audio.Play();
	}

	[RPC]
	public void setStats1(int Score, int Sound) {
		score = Score;
		// A received index is bounds-checked before it is played.
		if (Sound > 0 && sounds != null && Sound < sounds.Length) {
			playRandom(Sound);
		}
	}

	[RPC]
	public void setStats2(int ScoreHighest) {
		// Plays the round-end sound on every call, even when the received best is not higher.
		sounds[1].audio.Play();
		if (ScoreHighest > scoreHighest) {
			scoreHighest = ScoreHighest;
			staticV.scoreHighestFlappyRiffs = ScoreHighest;
			if (saveAndLoad) {
				saveAndLoad.saveGame();
			}
		}
	}

	public void OnGUI() {
		if (!MiraViaManager.showingMiraVia) {
			GUI.skin = customSkin;
			// An "empty" styled button over the left 320 by 260 of the layout; a tap counts only
			// while waited is true.
			if (GUI.Button(new Rect(0 * widthScale, 0 * heightScale, 320 * widthScale, 260 * heightScale), "", "empty") && waited) {
				StartCoroutine(playEvent());
			}
			GUI.Label(new Rect(4 * widthScale, 2 * heightScale, 115 * widthScale, 20 * heightScale), "Highest: " + scoreHighest, "timer");
			GUI.Label(new Rect(4 * widthScale, 22 * heightScale, 115 * widthScale, 20 * heightScale), "Shreds: " + score, "timer");
		}
	}

	public IEnumerator playEvent() {
		waited = false;
		// Turns pixels into a screen fraction, since x / 480 / widthScale equals x / Screen.width;
		// x 480 on a 960-wide screen gives 0.5.
		mousePosition = new Vector3(Input.mousePosition.x / 480 / widthScale, Input.mousePosition.y / 320 / heightScale, 0);
		Vector3 myPosition = myGUITexture.transform.position;
		myPosition.x = mousePosition.x;
		myGUITexture.transform.position = myPosition;
		myPosition = myGUITexture.transform.position;
		myPosition.y = mousePosition.y;
		myGUITexture.transform.position = myPosition;
		// The server lifts immediately when it receives this, but a tap on the server itself lifts
		// only after the delay below.
		networkView.RPC("networkEvent", RPCMode.Others, mousePosition);
		yield return new WaitForSeconds(waitTimeTouch);
		myPosition = myGUITexture.transform.position;
		// -0.5 parks the marker outside the 0 to 1 range used for the touch position.
		myPosition.x = -0.5f;
		myGUITexture.transform.position = myPosition;
		myPosition = myGUITexture.transform.position;
		myPosition.y = -0.5f;
		myGUITexture.transform.position = myPosition;
		waited = true;
		if (IsServer) {
			// The lift of 2 is applied only below 7, which caps object1 just under 9.
			if (object1.transform.position.y < 7) {
				Vector3 position1 = object1.transform.position;
				position1.y = position1.y + 2;
				object1.transform.position = position1;
			}
		}
	}

	[RPC]
	public IEnumerator networkEvent(Vector3 mousePos) {
		if (IsServer) {
			if (object1.transform.position.y < 7) {
				Vector3 position1 = object1.transform.position;
				position1.y = position1.y + 2;
				object1.transform.position = position1;
			}
			if (object1.transform.position.x < -14) {
				Vector3 position1 = object1.transform.position;
				position1.y = -14;
				object1.transform.position = position1;
			} else {
				if (object1.transform.position.x > 1) {
					Vector3 position1 = object1.transform.position;
					position1.y = 1;
					object1.transform.position = position1;
				}
			}
		}
		// Shows the sender's touch at its fractional position, then parks it after waitTimeTouch.
		othersGUITexture.transform.position = new Vector3(mousePos.x, mousePos.y, 0);
		yield return new WaitForSeconds(waitTimeTouch);
		Vector3 othersPosition = othersGUITexture.transform.position;
		othersPosition.x = -0.5f;
		othersGUITexture.transform.position = othersPosition;
		othersPosition = othersGUITexture.transform.position;
		othersPosition.y = -0.5f;
		othersGUITexture.transform.position = othersPosition;
	}
}
