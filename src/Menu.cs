/*
 * Shows a three-button main menu while no overlay is shown. Each button plays a click, starts
 * growing an effect bar and, after 1.2 seconds, loads the Join, Bonus or Scores scene. The choice
 * is stored in _event, which the repeating activateEffect and the loadLevel coroutine both read to
 * pick their bar and scene.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Menu : MonoBehaviour
{
	public GUISkin customSkin = null;
	private float widthScale;
	private float heightScale;
	private GameObject button2;
	public GameObject[] effects= null;
	private int _event;
	public GameObject iAdSpawn = null;
	private iAdLogin IAdLogin = null;

	public Menu()
	{
		widthScale = Screen.width / 480f;
		heightScale = Screen.height / 320f;
	}
	
	public void Start()
	{
		// Font size follows screen height; at 640 pixels high, heightScale is 2 and the size is
		// 68.
		customSkin.button.fontSize = (int)(34*heightScale);
		button2 = GameObject.Find("Button2");

		Application.runInBackground = true;
		
		IAdLogin = (iAdLogin)GameObject.Find("iAdLoginManager").GetComponent(typeof(iAdLogin));

	}
	
	public void OnGUI()
	{
		if(MiraViaManager.showingMiraVia == false)
		{
			GUI.skin = customSkin;
			
			if(GUI.Button(new Rect(165*widthScale, 30*heightScale, 
			                       150*widthScale, 60*heightScale), 
			              "Play Online"))
			{
				// Only Play Online asks for a banner.
				if(IAdLogin) IAdLogin.createBanner();

				if(button2) button2.audio.Play();
				
				_event = 1;
				// Repeats until the scene changes; nothing in this class cancels it.
				InvokeRepeating("activateEffect", 0.02f, 0.02f);
				StartCoroutine(loadLevel());
			}
			if(GUI.Button(new Rect(165*widthScale, 100*heightScale, 
			                       150*widthScale, 60*heightScale), 
			              "Bonus"))
			{
				if(button2) button2.audio.Play();
				
				_event = 2; 
				InvokeRepeating("activateEffect", 0.02f, 0.02f);
				StartCoroutine(loadLevel());
			}
			if(GUI.Button(new Rect(165*widthScale, 170*heightScale, 
			                       150*widthScale, 60*heightScale), 
			              "Scores"))
			{
				if(button2) button2.audio.Play();

				_event = 3; 
				// Scores grows at half the rate. Starting from an x scale of 1, it adds 0.04
				// thirty times in 1.2 seconds and reaches 2.2. The other two buttons reach 3 after
				// 50 steps, about one second.
				InvokeRepeating("activateEffect", 0.04f, 0.04f);
				StartCoroutine(loadLevel());
			}
		}
	}
	
	public IEnumerator loadLevel()
	{
		yield return new WaitForSeconds(1.2f);
		if(_event == 1)
			Application.LoadLevel("Join");
		else if(_event == 2)
			Application.LoadLevel("Bonus");
		else if(_event == 3)
			Application.LoadLevel("Scores");
		yield break;
	}

	public void activateEffect()
	{
		// Each else pairs with the inner if, so only the bar for the current _event grows, by 0.04
		// per call, until its x scale reaches 3. effects must hold at least four entries, since
		// indices 1 to 3 are used.
		if(_event == 1)
			if(effects[1].transform.localScale.x >= 3) return;
		else
			effects[1].transform.localScale += new Vector3(0.04f,0, 0);

		if(_event == 2)
			if(effects[2].transform.localScale.x >= 3) return;
		else
			effects[2].transform.localScale += new Vector3(0.04f,0, 0);

		if(_event == 3)
			if(effects[3].transform.localScale.x >= 3) return;
		else
			effects[3].transform.localScale += new Vector3(0.04f,0, 0);

	}

}
