using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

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

	public float waitTimeTouch;

	public Drums()
	{
		widthScale = (float)Screen.width / 480f;
		heightScale = (float)Screen.height / 320f;
		waited = true;
		waitTimeTouch = 0.3f;
	}

	public virtual void WaitTimeTouch(float temp)
	{
		Debug.Log((object)"remotely changed touch time");
		waitTimeTouch = temp;
	}

	public virtual void OnGUI()
	{
		if (!MiraViaManager.showingMiraVia)
		{
			GUI.skin = customSkin;
			if (GUI.Button(new Rect(5f * widthScale, 5f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"drumsnare") && waited)
			{
				numbers = 1;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(5f * widthScale, 65f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"drumsnare") && waited)
			{
				numbers = 2;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(5f * widthScale, 125f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"drumsnare") && waited)
			{
				numbers = 3;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(5f * widthScale, 185f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"drumkick") && waited)
			{
				numbers = 10;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(75f * widthScale, 5f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"drumsnare") && waited)
			{
				numbers = 4;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(75f * widthScale, 65f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"drumsnare") && waited)
			{
				numbers = 5;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(75f * widthScale, 125f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"drumsnare") && waited)
			{
				numbers = 6;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(75f * widthScale, 185f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"maracas") && waited)
			{
				numbers = 11;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(145f * widthScale, 5f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"cymbal") && waited)
			{
				numbers = 7;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(145f * widthScale, 65f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"cymbal") && waited)
			{
				numbers = 8;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(145f * widthScale, 125f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"cymbal") && waited)
			{
				numbers = 9;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(145f * widthScale, 185f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"tambourine") && waited)
			{
				numbers = 12;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(215f * widthScale, 5f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"drumalt") && waited)
			{
				numbers = 13;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(215f * widthScale, 65f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"drumalt") && waited)
			{
				numbers = 14;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(215f * widthScale, 125f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"drumalt") && waited)
			{
				numbers = 15;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
			if (GUI.Button(new Rect(215f * widthScale, 185f * heightScale, 50f * heightScale, 50f * heightScale), string.Empty, (GUIStyle)"triangle") && waited)
			{
				numbers = 16;
				((MonoBehaviour)this).StartCoroutine(playSound(numbers));
			}
		}
	}

	public virtual System.Collections.IEnumerator playSound(int number)
	{
		waited = false;
		mousePosition = new Vector3(Input.mousePosition.x / 480f / widthScale, Input.mousePosition.y / 320f / heightScale, 0f);
		myGUITexture.transform.position = new Vector3(mousePosition.x, myGUITexture.transform.position.y,
			myGUITexture.transform.position.z);
		myGUITexture.transform.position = new Vector3(myGUITexture.transform.position.x, mousePosition.y,
			myGUITexture.transform.position.z);
		sounds[number].audio.Play();
		networkView.RPC("networkEvent", RPCMode.Others, new object[2]
		{
			number,
			mousePosition
		});
		yield return (object)new WaitForSeconds(waitTimeTouch);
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
		yield return (object)new WaitForSeconds(waitTimeTouch);
		othersGUITexture.transform.position = new Vector3(-0.5f, othersGUITexture.transform.position.y,
			othersGUITexture.transform.position.z);
		othersGUITexture.transform.position = new Vector3(othersGUITexture.transform.position.x, -0.5f,
			othersGUITexture.transform.position.z);
	}
}
