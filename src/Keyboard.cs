/*
 * Draws a two-row, 24-key piano with immediate-mode GUI buttons laid out on a 480 by 320 reference
 * grid and scaled to the screen. A key press is accepted only while no earlier local press is
 * pending, and it starts playSound. playSound plays the matching clip from sounds, shows
 * myGUITexture at the touch point and sends the key number and point to the other peers through
 * networkView. Peers handle it in networkEvent, which plays the same clip and shows
 * othersGUITexture there. Both markers are moved off screen again after waitTimeTouch seconds.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Keyboard : MonoBehaviour
{
	public GUISkin customSkin = null;
	private float widthScale;
	private float heightScale;
	/// <summary>
	/// Indexed directly by key number 1 to 24, so it needs at least 25 entries; index 0 is never
	/// read here.
	/// </summary>
	public GameObject[] sounds= null;
	/// <summary>
	/// False from the start of playSound until its wait ends, which blocks every key so only one
	/// local press is handled at a time.
	/// </summary>
	private bool waited;
	private int numbers;
	private Vector3 mousePosition;
	public GameObject myGUITexture = null;
	public GameObject othersGUITexture = null;
	/// <summary>
	/// Seconds a touch marker stays visible and local keys stay blocked; networkEvent also uses it
	/// for the remote marker.
	/// </summary>
	public float waitTimeTouch = 0.3f;

	public Keyboard()
	{
		// Scale factors from the 480 by 320 layout to the real screen; on a 960 by 640 screen both
		// are 2, so a key at reference x 45 is drawn at x 90.
		widthScale = Screen.width / 480f;
		heightScale = Screen.height / 320f;
		waited = true;
		waitTimeTouch = 0.3f;
	}
	/// <summary>
	/// Changes the marker and lock time only for presses that start after the call, because a wait
	/// already running keeps the value it was created with.
	/// </summary>
	public void WaitTimeTouch(float waitTime)
	{
		Debug.Log("remotely changed touch time");
		waitTimeTouch = waitTime;
	}

	/// <summary>
	/// Skips the whole keyboard while MiraViaManager.showingMiraVia is true, so no key can fire then.
	/// </summary>
	public void OnGUI()
	{
		if(MiraViaManager.showingMiraVia == false)
		{
			GUI.skin = customSkin;
			
			// GUI.Button is evaluated before waited, so the key is still drawn and takes the click
			// while locked; the lock only drops the press. Key numbers rise left to right by x
			// across white and black keys, 1 to 12 in this row.
			if(GUI.Button(new Rect(5*widthScale, 5*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key") && waited)
			{
				numbers = 1;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(45*widthScale, 5*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key") && waited)
			{
				numbers = 2;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(90*widthScale, 5*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key") && waited)
			{
				numbers = 4;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(135*widthScale, 5*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key")  && waited)
			{
				numbers = 6;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(175*widthScale, 5*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key") && waited)
			{
				numbers = 7;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(220*widthScale, 5*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key") && waited)
			{
				numbers = 9;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(265*widthScale, 5*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key") && waited)
			{
				numbers = 11;
				StartCoroutine(playSound(numbers));
			}
			// Black keys are narrower and shorter (25 by 80) and come after the white keys of the
			// same row, so they are drawn over the white keys they overlap.
			if(GUI.Button(new Rect(70*widthScale, 5*heightScale, 
			                       25*widthScale, 80*heightScale), "", "keyBlack") && waited)
			{
				numbers = 3;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(115*widthScale, 5*heightScale, 
			                       25*widthScale, 80*heightScale), "", "keyBlack") && waited)
			{
				numbers = 5;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(200*widthScale, 5*heightScale, 
			                       25*widthScale, 80*heightScale), "", "keyBlack")  && waited)
			{
				numbers = 8;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(245*widthScale, 5*heightScale, 
			                       25*widthScale, 80*heightScale), "", "keyBlack")  && waited)
			{
				numbers = 10;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(290*widthScale, 5*heightScale, 
			                       25*widthScale, 80*heightScale), "", "keyBlack")  && waited)
			{
				numbers = 12;
				StartCoroutine(playSound(numbers));
			}
			
			// The second row sits 145 reference units lower with nearly the same x positions and
			// takes numbers 13 to 24, again rising left to right.
			if( GUI.Button(new Rect(5*widthScale, 150*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key")  && waited)
			{
				numbers = 13;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(50*widthScale, 150*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key")  && waited)
			{
				numbers = 14;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(90*widthScale,150*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key")  && waited)
			{
				numbers = 16;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(135*widthScale, 150*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key") && waited)
			{
				numbers = 18;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(180*widthScale,150*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key")  && waited)
			{
				numbers = 19;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(220*widthScale, 150*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key") && waited)
			{
				numbers = 21;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(265*widthScale, 150*heightScale, 
			                       30*widthScale, 120*heightScale), "", "key") && waited)
			{
				numbers = 23;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(70*widthScale, 150*heightScale, 
			                       25*widthScale, 80*heightScale), "", "keyBlack") && waited)
			{
				numbers = 15;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(115*widthScale, 150*heightScale, 
			                       25*widthScale, 80*heightScale), "", "keyBlack") && waited)
			{
				numbers = 17;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(200*widthScale, 150*heightScale, 
			                       25*widthScale, 80*heightScale), "", "keyBlack") && waited)
			{
				numbers = 20;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(245*widthScale, 150*heightScale, 
			                       25*widthScale, 80*heightScale), "", "keyBlack") && waited)
			{
				numbers = 22;
				StartCoroutine(playSound(numbers));
			}
			if(GUI.Button(new Rect(290*widthScale, 150*heightScale, 
			                       25*widthScale, 80*heightScale), "", "keyBlack") && waited)
			{
				numbers = 24;
				StartCoroutine(playSound(numbers));
			}
		}
	}
	public IEnumerator playSound(int number)
	{
		waited = false;
		
		// Dividing by 480 and then by widthScale equals dividing by Screen.width, which gives the
		// 0 to 1 viewport coordinates that GUITexture positions use; a press at x 480 on a
		// 960-wide screen gives 480/480/2 = 0.5. Mouse y starts at the bottom, as viewport y does.
		mousePosition = new Vector3(Input.mousePosition.x/480/widthScale,
		                                       Input.mousePosition.y/320/heightScale, 0);
		
		// Only x and y are replaced, so the marker keeps its z depth.
		Vector3 myPosition = myGUITexture.transform.position;
		myPosition.x = mousePosition.x;
		myPosition.y = mousePosition.y;
		myGUITexture.transform.position = myPosition;
		
		sounds[number].audio.Play();

		// Peers get the normalized point, so on a different screen size their marker lands at the
		// same relative spot.
		networkView.RPC("networkEvent", RPCMode.Others, number, mousePosition);
		
		yield return new WaitForSeconds(waitTimeTouch);
		
		myPosition = myGUITexture.transform.position;
		// -0.5 lies outside the 0 to 1 viewport, which hides the marker without disabling it.
		myPosition.x = -0.5f;
		myPosition.y = -0.5f;
		myGUITexture.transform.position = myPosition;
		// Keys are re-enabled only after the marker has been hidden.
		waited = true;
		yield break;
	}
	
	/// <summary>
	/// Runs on the other peers for a remote press. It never touches waited, so remote presses do
	/// not block local keys, and it waits for the receiving peer's own waitTimeTouch.
	/// </summary>
	[RPC]
	public IEnumerator networkEvent(int number, Vector3 mousePos)
	{
		sounds[number].audio.Play();

		// The whole position is replaced, so z is set to 0 here, unlike the local marker.
		othersGUITexture.transform.position = new Vector3(mousePos.x,mousePos.y,0);

		yield return new WaitForSeconds(waitTimeTouch);

		Vector3 othersPosition = othersGUITexture.transform.position;
		othersPosition.x = -0.5f;
		othersPosition.y = -0.5f;
		othersGUITexture.transform.position = othersPosition;
		yield break;
	}

}
