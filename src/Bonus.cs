/*
 * Draws a links screen scaled from a 480x320 layout. A back button plays a click, calls createInt
 * on the iAdLogin component and loads the Menu scene. Four invisible buttons, each drawn around
 * its text label, open outside web pages.
 */
using UnityEngine;

public class Bonus : MonoBehaviour {
	private float widthScale = Screen.width / 480.0f;
	private float heightScale = Screen.height / 320.0f;

	private GameObject button1;

	private iAdLogin IAdLogin;
	public GUISkin customSkin;

	void Start (){
		// The font grows with screen height: a 640-pixel-high screen gives 21 * 2 = 42.
		customSkin.label.fontSize = (int)(21*heightScale);
		button1 = GameObject.Find ("Button1");

		// The scene must contain an object named iAdLoginManager for this lookup.
		IAdLogin = (iAdLogin) GameObject.Find ("iAdLoginManager").GetComponent(typeof(iAdLogin));		
	}
	
	public virtual void OnGUI () {
		if (MiraViaManager.showingMiraVia == false) {
				GUI.skin = customSkin;	
				// Width and height both use heightScale, so the back button stays square.
				if(GUI.Button(new Rect(435*widthScale, 0*heightScale, 40*heightScale, 40*heightScale), "", "back")){
					if (button1) button1.audio.Play();
					if (IAdLogin) IAdLogin.createInt();
					Application.LoadLevel("Menu");
				}		
				GUI.Label(new Rect(47*widthScale, 88*heightScale, 70*heightScale, 30*heightScale), "Website");
				GUI.Label(new Rect(185*widthScale, 88*heightScale, 70*heightScale, 30*heightScale), "Contact");
	
				GUI.Label(new Rect(47*widthScale, 208*heightScale, 70*heightScale, 30*heightScale), "Youtube");
				GUI.Label(new Rect(185*widthScale, 208*heightScale, 70*heightScale, 30*heightScale), "Twitter");
	
				// Each button's area holds the label above it. For example, the "Website" label at
				// (47, 88) lies inside the button spanning 15 to 135 by 5 to 115.
				if(GUI.Button(new Rect(15*widthScale, 5*heightScale, 120*widthScale, 110*heightScale), "", "empty")){
					Application.OpenURL("http://games-studio.example/portfolio.php");
				}
				if(GUI.Button(new Rect(160*widthScale, 5*heightScale, 120*widthScale, 110*heightScale), "", "empty")){
					Application.OpenURL("http://www.games-studio.example/add_message.php"); 
				}
				if(GUI.Button(new Rect(15*widthScale, 125*heightScale, 120*widthScale, 110*heightScale), "", "empty")){
					Application.OpenURL("http://www.youtube.com/user/examplechannel");
				}
				if(GUI.Button(new Rect(160*widthScale, 125*heightScale, 120*widthScale, 110*heightScale), "", "empty")){
					Application.OpenURL("https://twitter.com/exampleuser");
				}			
		}
	}
}
