/*
 * Runs a two-player catch game in which the server instance does all the movement and scoring and
 * the other instance mirrors it over Unity networking. Each physics step the server drops the
 * falling object, respawns it after a miss and counts down lives. Touches on two screen buttons
 * start a coroutine that shows a touch marker, tells the peer, and after a delay steps the catcher
 * left or right. The server sends score, high score and lives to the peer through the three
 * setStats RPCs. The shared waited flag allows only one touch coroutine at a time.
 */
using UnityEngine;
using System.Collections;

public class BassDrop : MonoBehaviour {

	/// <summary>
	/// Factors from the 480x320 layout to the real screen: a 960x640 screen gives 2 for both.
	/// </summary>
	private float widthScale = Screen.width / 480.0f;
	private float heightScale = Screen.height / 320.0f;

	public GUISkin customSkin;


	public GameObject[] sounds;
	/// <summary>
	/// Cleared when playEvent starts and set again after its wait, so touches made during the wait
	/// are ignored.
	/// </summary>
	private bool waited = true;
	private int numbers; 
	private Vector3 mousePosition; 
	public GameObject myGUITexture;
	public GameObject othersGUITexture;

	public GameObject object1;
	public GameObject object2;

	public int score = 0;
	public int scoreHighest = 0;

	public int lives = 3;
	private bool IsServer;

	/// <summary>
	/// Units the falling object drops per physics step, picked by spawn between fallSpeedMin and
	/// fallSpeedMax.
	/// </summary>
	private float fallSpeed = 0.1f;
	private float fallSpeedMin = 0.05f;
	private float fallSpeedMax = 0.25f;

	public float waitTimeTouch = 0.3f;

	public SaveAndLoad saveAndLoad;
	private float speed = 0.001f;

	void Awake (){
		// Set once here; it decides whether this instance simulates the game or only mirrors it.
		if (Network.isServer) IsServer = true;

		scoreHighest = staticV.scoreHighestBassDrop;
	}

	public virtual void WaitTimeTouch(float waitTime){
		Debug.Log("remotely changed touch time");
		waitTimeTouch = waitTime;
	}

	void FixedUpdate (){
		if (IsServer){
			// Falling below -13 counts as a miss. Lives go 3, 2, 1, 0, -1, so the fourth miss ends
			// the round and resets lives to 3.
			if (object2.transform.position.y <= -13){
				spawn();

				lives--;
				sounds[1].audio.Play();

				if (lives < 0){
					lives = 3;
					// The high score is only saved and sent when it has been beaten.
					if (score > scoreHighest){
						scoreHighest = score;
						staticV.scoreHighestBassDrop = scoreHighest;
						if (saveAndLoad) saveAndLoad.saveGame();
                        networkView.RPC("setStats2", RPCMode.Others, scoreHighest);						
					}					
					score = 0;
                    // A sound index of 0 makes setStats1 on the peer update the score without
                    // playing a catch sound.
                    networkView.RPC("setStats1", RPCMode.Others, score, 0);             
				}
                networkView.RPC("setStats3", RPCMode.Others, lives);     
        	}

			if (object2.transform.position.y <= 13 && object2.transform.position.y >= -11){
				object2.renderer.enabled = true;

			}					
			// This runs right after a respawn at 15. The new speed band is used at the next spawn,
			// because spawn has already picked fallSpeed. For example, a score of 16 gives 0.1 to
			// 0.3.
			if (object2.transform.position.y >= 14){
				object2.renderer.enabled = false;

				if (score > 45){
					fallSpeedMin = 0.2f;
					fallSpeedMax = 0.4f;
				}else if (score > 30){
					fallSpeedMin = 0.15f;
					fallSpeedMax = 0.35f;
				}else if (score > 15){
					fallSpeedMin = 0.1f;
					fallSpeedMax = 0.3f;
				}else{
					fallSpeedMin = 0.05f;
					fallSpeedMax = 0.25f;
				}
			}
			object2.transform.position -= new Vector3(0, fallSpeed, 0);
	
		}else{
			// The peer shows the object between -11 and 10 and hides it from above 10 upward.
			// Below -11 its visibility is left unchanged.
			if (object2.transform.position.y < 14) {
				if (object2.transform.position.y <= 10 && object2.transform.position.y >= -11){
					object2.renderer.enabled = true;
					return;
				}					
				if (object2.transform.position.y >= -11){
					object2.renderer.enabled = false;						
				}
			}else{
				object2.renderer.enabled = false;
			}
		}		
	}

	public virtual void spawn (){ 
		// The integer overload excludes its maximum, so x is between -13 and -1.
		var rangeHorizontal = Random.Range(-13, 0);
		object2.transform.position = new Vector3(rangeHorizontal, 15, 4.9f);

		fallSpeed = Random.Range(fallSpeedMin, fallSpeedMax);

        networkView.RPC("setStats3", RPCMode.Others, lives); 
	}
	
	public virtual void scoreUp(){		
		score += 1;

        // This gives an index from 2 to 12, so sounds needs at least 13 entries. Index 1 is the
        // miss sound.
        var range = Random.Range(2, 13);
        networkView.RPC("setStats1", RPCMode.Others, score, range);        
        playRandom(range);      
	}

	public virtual void playRandom (int number){
		sounds[number].audio.Play();
	}

    [RPC]
	public virtual void setStats1(int Score , int Sound ) {
		score = Score;
		if (Sound > 0) {
			playRandom(Sound);
		} 
	}

	[RPC]
	public virtual void setStats2(int ScoreHighest ) {
		// A lower remote record never overwrites the local one.
		if (ScoreHighest > scoreHighest) {
			scoreHighest = ScoreHighest;
			staticV.scoreHighestBassDrop = ScoreHighest;
			if (saveAndLoad) saveAndLoad.saveGame();
		} 		
	}	

	[RPC]
	public virtual void setStats3(int Lives) {
		// Only a change is a miss: spawn also sends the lives after each catch, and before the
		// miss's own update.
		if (Lives != lives) sounds[1].audio.Play();
		lives = Lives;
	}	
	
	public virtual void OnGUI () {
		if (MiraViaManager.showingMiraVia == false) {
			GUI.skin = customSkin;	
			// Two invisible buttons, each 160 of 480 units wide, cover the left and middle thirds
			// of the screen. The first moves the catcher left and the second moves it right.
			if(GUI.Button(new Rect(0*widthScale, 0*heightScale, 160*widthScale, 260*heightScale), "", "timer")){
				if (waited){
					numbers = 1;
					StartCoroutine(playEvent(numbers));
				}						
			}
			if(GUI.Button(new Rect(160*widthScale, 0*heightScale, 160*widthScale, 260*heightScale), "", "timer")){
				if (waited){
					numbers = 2;
					StartCoroutine(playEvent(numbers));
				}						
			}
			
			GUI.Label(new Rect(4*widthScale, 2*heightScale, 115*widthScale, 20*heightScale), "Highest: " + scoreHighest , "timer");
			GUI.Label(new Rect(4*widthScale, 22*heightScale, 115*widthScale, 20*heightScale), "Catches: " + score, "timer");
			GUI.Label(new Rect(4*widthScale, 42*heightScale, 115*widthScale, 20*heightScale), "Drops: " + lives, "timer");

		}		

	}

	public virtual IEnumerator playEvent (int number){
		waited = false;
    	// The touch position is converted to a 0 to 1 screen fraction. For example, x = 480 on a
    	// 960-wide screen gives 480/480/2 = 0.5.
    	mousePosition = new Vector3(Input.mousePosition.x/480/widthScale, Input.mousePosition.y/320/heightScale, 0);
		myGUITexture.transform.position = new Vector3(mousePosition.x, myGUITexture.transform.position.y, myGUITexture.transform.position.z);
		myGUITexture.transform.position = new Vector3(myGUITexture.transform.position.x, mousePosition.y, myGUITexture.transform.position.z);
		networkView.RPC("networkEvent", RPCMode.Others, number, mousePosition);   
        yield return new WaitForSeconds(waitTimeTouch);
		// Moving the marker to -0.5 puts it off-screen.
		myGUITexture.transform.position = new Vector3(-0.5f, myGUITexture.transform.position.y, myGUITexture.transform.position.z);
		myGUITexture.transform.position = new Vector3(myGUITexture.transform.position.x, -0.5f, myGUITexture.transform.position.z);
		waited = true;
		// The server's own touches move the catcher here, after the wait. A peer's touches reach
		// the server through networkEvent instead.
		if (IsServer){
			if (number == 1){
				if (object1.transform.position.x > -14){			
					object1.transform.position -= new Vector3(0.5f, 0, 0);
				}
			} 
			if (number == 2){					
				if (object1.transform.position.x < 1){					
					object1.transform.position += new Vector3(0.5f, 0, 0);
				} 
			} 
		}
	}

	[RPC]
	public virtual	IEnumerator networkEvent(int number, Vector3 mousePos){
		if (IsServer){
			if (number == 1){
				if (object1.transform.position.x > -14){			
					object1.transform.position -= new Vector3(0.5f, 0, 0);
				}
			} 
			if (number == 2){					
				if (object1.transform.position.x < 1){					
					object1.transform.position += new Vector3(0.5f, 0, 0);
				} 
			} 
			if (object1.transform.position.x < -14){
				object1.transform.position = new Vector3(-14, object1.transform.position.y, object1.transform.position.z);
			}else if (object1.transform.position.x > 1){
				object1.transform.position = new Vector3(1, object1.transform.position.y, object1.transform.position.z);
			}
		}

		othersGUITexture.transform.position = new Vector3(mousePos.x, mousePos.y, 0);

        yield return new WaitForSeconds(waitTimeTouch);
		othersGUITexture.transform.position = new Vector3(-0.5f, othersGUITexture.transform.position.y, othersGUITexture.transform.position.z);
		othersGUITexture.transform.position = new Vector3(othersGUITexture.transform.position.x, -0.5f, othersGUITexture.transform.position.z);
	}

}
