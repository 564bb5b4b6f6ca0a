/*
 * Draws a 4x4 grid of percussion pads. Pressing a pad plays its sound locally, moves a marker to
 * the touch point, and tells the other peers by RPC to play the same sound and show their own
 * marker there. A shared waited flag, held for waitTimeTouch seconds by playSound, blocks every
 * pad until the marker is hidden again. WaitTimeTouch lets a received command change that delay.
 */
using System;
using UnityEngine;

[Serializable]
public class Drums : MonoBehaviour
{

	public GUISkin customSkin;

	private float widthScale;

	private float heightScale;

	public GameObject[] sounds;

	private bool waited;

	private int numbers;

	private Vector3 mousePosition;

	public GameObject myGUITexture;

	public GameObject othersGUITexture;

	/// <summary>
	/// Seconds a pad press blocks further presses and keeps the markers visible.
	/// </summary>
	public float waitTimeTouch;

	public Drums()
	{
		widthScale = Screen.width / 480f;
		heightScale = Screen.height / 320f;
		waited = true;
		waitTimeTouch = 0.3f;
	}

	public virtual void WaitTimeTouch(float waitTime)
	{
		Debug.Log("remotely changed touch time");
		waitTimeTouch = waitTime;
	}

	public virtual void OnGUI()
	{
		if (!MiraViaManager.showingMiraVia)
		{
			GUI.skin = customSkin;
			// Pad x positions scale with widthScale, but both sides use heightScale, so the pads
			// stay square. Each pad passes an index into sounds (1–16), so the array needs at
			// least 17 entries.
			if (GUI.Button(new Rect(5f * widthScale, 5f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "drumsnare") && waited)
			{
				numbers = 1;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(5f * widthScale, 65f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "drumsnare") && waited)
			{
				numbers = 2;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(5f * widthScale, 125f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "drumsnare") && waited)
			{
				numbers = 3;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(5f * widthScale, 185f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "drumkick") && waited)
			{
				numbers = 10;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(75f * widthScale, 5f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "drumsnare") && waited)
			{
				numbers = 4;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(75f * widthScale, 65f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "drumsnare") && waited)
			{
				numbers = 5;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(75f * widthScale, 125f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "drumsnare") && waited)
			{
				numbers = 6;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(75f * widthScale, 185f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "maracas") && waited)
			{
				numbers = 11;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(145f * widthScale, 5f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "cymbal") && waited)
			{
				numbers = 7;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(145f * widthScale, 65f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "cymbal") && waited)
			{
				numbers = 8;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(145f * widthScale, 125f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "cymbal") && waited)
			{
				numbers = 9;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(145f * widthScale, 185f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "tambourine") && waited)
			{
				numbers = 12;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(215f * widthScale, 5f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "drumalt") && waited)
			{
				numbers = 13;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(215f * widthScale, 65f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "drumalt") && waited)
			{
				numbers = 14;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(215f * widthScale, 125f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "drumalt") && waited)
			{
				numbers = 15;
				StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(215f * widthScale, 185f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, "triangle") && waited)
			{
				numbers = 16;
				StartCoroutine(playSound(numbers));
			}
		}
	}

	public virtual System.Collections.IEnumerator playSound(int number)
	{
		waited = false;
		// Dividing by the reference size times the scale divides by the screen size, giving 0–1
		// units. x = 240 on a 960-wide screen gives 240 / 480 / 2 = 0.25.
		mousePosition = new Vector3(Input.mousePosition.x / 480f / widthScale, Input.mousePosition.y / 320f / heightScale, 0f);
		myGUITexture.transform.position = new Vector3(mousePosition.x, myGUITexture.transform.position.y,
			myGUITexture.transform.position.z);
		myGUITexture.transform.position = new Vector3(myGUITexture.transform.position.x, mousePosition.y,
			myGUITexture.transform.position.z);
		sounds[number].audio.Play();
		// Sends the sound index and the normalized position, so receivers place their marker
		// correctly whatever their screen size.
		networkView.RPC("networkEvent", RPCMode.Others, number, mousePosition);
		yield return new WaitForSeconds(waitTimeTouch);
		// Moving the marker to -0.5 on both axes places it off-screen.
		myGUITexture.transform.position = new Vector3(-0.5f, myGUITexture.transform.position.y,
			myGUITexture.transform.position.z);
		myGUITexture.transform.position = new Vector3(myGUITexture.transform.position.x, -0.5f,
			myGUITexture.transform.position.z);
		waited = true;
	}

	[RPC]
	public virtual System.Collections.IEnumerator networkEvent(int number, Vector3 mousePos)
	{
		sounds[number].audio.Play();
		othersGUITexture.transform.position = new Vector3(mousePos.x, mousePos.y, 0f);
		yield return new WaitForSeconds(waitTimeTouch);
		othersGUITexture.transform.position = new Vector3(-0.5f, othersGUITexture.transform.position.y,
			othersGUITexture.transform.position.z);
		othersGUITexture.transform.position = new Vector3(othersGUITexture.transform.position.x, -0.5f,
			othersGUITexture.transform.position.z);
	}
}
