/*
 * Shows a promo banner along the bottom of the screen that persists across scenes, and lets the
 * player slide it up into an info panel that links to a web page. Start scales the GUI to the
 * screen and asks the server how many ads exist. getData then picks a random ad, fetches its
 * fields and image, and caches them in the parallel Array* fields. setAd or setOffline copy an ad
 * or the fallback text into the textures and border tints of objects[0] to objects[3]. OnGUI,
 * bannerUp and bannerDown pass control through showAd and adEvent.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MiraViaManager : MonoBehaviour {
	/// <summary>
	/// Ratio of the screen to a 480x320 layout, so 960x640 gives 2; every GUI rect and font size
	/// below is multiplied by these.
	/// </summary>
	private float widthScale;
	private float heightScale;
	public GUISkin customSkin;
	private bool showAd;
	public GameObject adMove;
	public Texture2D offlineImage;
	private string offlineInfo = string.Empty;
	private string offlineName = string.Empty;
	public GameObject[] objects;
	/// <summary>
	/// 0 while the banner is down or sliding, 1 once bannerUp has reached the top and the info
	/// panel may draw.
	/// </summary>
	private int adEvent;
	/// <summary>
	/// Index into the Array* fields, from 1 to AdAmount; slot 0 is never filled.
	/// </summary>
	private int AdNumber;
	private int AdAmount;
	public static bool showingMiraVia;
	private int Id;
	private string Name = "More awesome games !";
	private string Url = "http://promo.example/portfolio.php";
	private string Info = "To see more by this Developer search 'IndieDev' or look at this titles related games in your store. promo.example";
	private int ColourR;
	private int ColourG;
	private int ColourB;
	private string Imageurl = string.Empty;
	private Color32 borderColour = new Color32(0, 0, 0, 128);
	public int[] ArrayId;
	public string[] ArrayName;
	public string[] ArrayUrl;
	public string[] ArrayInfo;
	public int[] ArrayColourR;
	public int[] ArrayColourG;
	public int[] ArrayColourB;
	public string[] ArrayImageurl;
	public Texture2D[] ArrayT2D;

	public MiraViaManager ()
	{
	widthScale = Screen.width / 480f;
	heightScale = Screen.height / 320f;
	}

	public void Start ()
	{
		 // The object survives scene loads, so OnLevelWasLoaded can choose a fresh ad for each new
		 // scene.
		 DontDestroyOnLoad(gameObject);
		customSkin.label.fontSize = (int)(23 * (heightScale));
		customSkin.button.fontSize = (int)(25 * (heightScale));
		customSkin.box.fontSize = (int)(14 * (heightScale));
		Rect inset1 = objects[1].guiTexture.pixelInset;
		// Width and height both use heightScale, which keeps the textures' aspect; only x follows
		// the width ratio.
		inset1.width *= heightScale;
		inset1.height *= heightScale;
		inset1.x *= widthScale;
		objects[1].guiTexture.pixelInset = inset1;
		Rect inset3 = objects[3].guiTexture.pixelInset;
		inset3.width *= heightScale;
		inset3.height *= heightScale;
		inset3.x *= widthScale;
		objects[3].guiTexture.pixelInset = inset3;
		StartCoroutine(getAdAmount());
	}

	public void OnLevelWasLoaded ()
	{
		// Skipped until getAdAmount has stored a positive count, since the Array* fields do not
		// exist before then.
		if (AdAmount > 0) {
		StartCoroutine(getData());
		}
	}

	public IEnumerator getAdAmount ()
	{
		WWWForm form = new WWWForm();
		// Posting ad number 0 asks the server for the count of ads as plain text.
		form.AddField("adNumber", 0);
		WWW www = new WWW("http://promo.example/MiraVia/MiraVia.php", form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
		setOffline();
		}
		else {
		int amount;
		if (!int.TryParse(www.text, out amount) || amount < 0) {
		setOffline();
		}
		else {
		AdAmount = amount;
		// One extra slot, because ads are numbered from 1; a count of 3 gives arrays of length 4
		// with indices 1 to 3 used.
		ArrayId = new int[AdAmount + 1];
		ArrayName = new string[AdAmount + 1];
		ArrayUrl = new string[AdAmount + 1];
		ArrayInfo = new string[AdAmount + 1];
		ArrayColourR = new int[AdAmount + 1];
		ArrayColourG = new int[AdAmount + 1];
		ArrayColourB = new int[AdAmount + 1];
		ArrayImageurl = new string[AdAmount + 1];
		ArrayT2D = new Texture2D[AdAmount + 1];
		StartCoroutine(getData());
		}
		}
	}

	public void setAd ()
	{
		Name = ArrayName[AdNumber];
		Url = ArrayUrl[AdNumber];
		Info = ArrayInfo[AdNumber];
		ColourR = ArrayColourR[AdNumber];
		ColourG = ArrayColourG[AdNumber];
		ColourB = ArrayColourB[AdNumber];
		Imageurl = ArrayImageurl[AdNumber];
		// Each channel is cast straight to a byte, and alpha is fixed at 128 so the border stays
		// half transparent.
		borderColour = new Color32((byte)ColourR, (byte)ColourG, (byte)ColourB, 128);
		objects[1].guiTexture.texture = ArrayT2D[AdNumber];
		objects[3].guiTexture.texture = ArrayT2D[AdNumber];
		objects[0].guiTexture.color = borderColour;
		objects[2].guiTexture.color = borderColour;
	}

	public void setOffline ()
	{
		Name = "More awesome games !";
		Url = "http://promo.example/portfolio.php";
		Info = "To see more by this Developer search 'IndieDev' or look at this titles related games in your store. promo.example";
		ColourR = 0;
		ColourG = 0;
		ColourB = 0;
		Imageurl = string.Empty;
		borderColour = new Color32(0, 0, 0, 128);
		objects[1].guiTexture.texture = offlineImage;
		objects[3].guiTexture.texture = offlineImage;
		objects[0].guiTexture.color = borderColour;
		objects[2].guiTexture.color = borderColour;
	}

	public IEnumerator downloadImage ()
	{
		// AdNumber is captured before the download, so the texture is filed under the ad that
		// asked for it.
		int adNumber = AdNumber;
		WWW www = new WWW(ArrayImageurl[AdNumber]);
		yield return www;
		// A scene that loaded meanwhile may have picked another ad; this image is for adNumber.
		AdNumber = adNumber;
		// On failure ArrayT2D keeps its null slot, so a later getData for this ad will fetch it
		// again.
		if (www.error != null) {
		Debug.Log(www.error + " errooorr");
		objects[1].guiTexture.texture = offlineImage;
		objects[3].guiTexture.texture = offlineImage;
		}
		else {
		objects[1].guiTexture.texture = www.texture;
		// Caching the texture lets getData call setAd at once the next time this ad is drawn.
		ArrayT2D[AdNumber] = (Texture2D)objects[1].guiTexture.texture;
		objects[3].guiTexture.texture = objects[1].guiTexture.texture;
		setAd();
		}
	}

	public IEnumerator getData ()
	{
		// The integer Random.Range excludes its upper bound, so AdAmount 5 gives 1 to 5; with
		// AdAmount 0 nothing is shown.
		int randNo = Random.Range(1, AdAmount + 1);
		AdNumber = randNo;
		if (AdAmount == 0) {
		}
		else if (ArrayName[AdNumber] != null && ArrayT2D[AdNumber] != null) {
		setAd();
		}
		else {
		WWWForm form = new WWWForm();
		form.AddField("adNumber", AdNumber);
		WWW www = new WWW("http://promo.example/MiraVia/MiraVia.php", form);
		yield return www;
		// A scene that loaded meanwhile may have picked another ad; this reply is for randNo.
		AdNumber = randNo;
		if (!string.IsNullOrEmpty(www.error)) {
		setOffline();
		}
		else {
		// The reply must be id|name|url|info|R|G|B|imageUrl; fewer fields or a non-numeric id or
		// colour shows the offline fallback.
		string[] values = www.text.Split('|');
		int id;
		int colourR;
		int colourG;
		int colourB;
		if (values.Length < 8 || !int.TryParse(values[0], out id) || !int.TryParse(values[4], out colourR) || !int.TryParse(values[5], out colourG) || !int.TryParse(values[6], out colourB)) {
		setOffline();
		}
		else {
		ArrayId[AdNumber] = id;
		ArrayName[AdNumber] = values[1];
		ArrayUrl[AdNumber] = values[2];
		ArrayInfo[AdNumber] = values[3];
		ArrayColourR[AdNumber] = colourR;
		ArrayColourG[AdNumber] = colourG;
		ArrayColourB[AdNumber] = colourB;
		ArrayImageurl[AdNumber] = values[7];
		// setAd runs only after the image arrives, so the new text and image appear together.
		StartCoroutine(downloadImage());
		}
		}
		}
	}

	public IEnumerator postClicks ()
	{
		WWWForm form = new WWWForm();
		form.AddField("adNumber", AdNumber);
		form.AddField("clicks", AdNumber);
		WWW www = new WWW("http://promo.example/MiraVia/MiraVia.php", form);
		yield return www;
		if (www.text == "done") {
		}
	}

	public IEnumerator postAfterClicks ()
	{
		WWWForm form = new WWWForm();
		form.AddField("adNumber", AdNumber);
		form.AddField("afterClicks", AdNumber);
		WWW www = new WWW("http://promo.example/MiraVia/MiraVia.php", form);
		yield return www;
		if (www.text == "done") {
		}
	}

	/// <summary>
	/// Only the label and, depending on state, the banner boxes or the info panel are drawn; while
	/// sliding up, adEvent is 0 and only the label shows.
	/// </summary>
	public void OnGUI ()
	{
		GUI.skin = customSkin;
		GUI.Label(new Rect(10 * (widthScale), 285 * (heightScale), 270 * (widthScale), 35 * (heightScale)), Name);
		if (showAd == false) {
		GUI.Box(new Rect(360 * (widthScale), 286 * (heightScale), 110 * (widthScale), 20 * (heightScale)), "Click to");
		GUI.Box(new Rect(360 * (widthScale), 301 * (heightScale), 110 * (widthScale), 20 * (heightScale)), "see more !");
		if (GUI.Button(new Rect(0 * (widthScale), 290 * (heightScale), 480 * (widthScale), 30 * (heightScale)), string.Empty, "0empty")) {
		showingMiraVia = true;
		StartCoroutine(postClicks());
		showAd = true;
		objects[3].SetActive(false);
		// A close may still be sliding the banner down; that stops, and the panel waits for the
		// slide up again.
		CancelInvoke("bannerDown");
		adEvent = 0;
		// Every 0.04 s bannerUp lifts adMove by 0.04 until it is at 0.35.
		InvokeRepeating("bannerUp", .04f, .04f);
		}
		}
		else if (showAd && adEvent == 1) {
		GUI.Box(new Rect(280 * (widthScale), 170 * (heightScale), 160 * (widthScale), 110 * (heightScale)), Info);
		GUI.Box(new Rect(295 * (widthScale), 286 * (heightScale), 145 * (widthScale), 20 * (heightScale)), "Click for website Or");
		GUI.Box(new Rect(295 * (widthScale), 301 * (heightScale), 145 * (widthScale), 20 * (heightScale)), "Search your store !");
		if (GUI.Button(new Rect(440 * (widthScale), 170 * (heightScale), 40 * (widthScale), 45 * (heightScale)), "X")) {
		showAd = false;
		objects[0].SetActive(false);
		objects[1].SetActive(false);
		// objects[0] and objects[1] hide at once, while objects[3] returns only when bannerDown
		// reaches the bottom.
		InvokeRepeating("bannerDown", .04f, .04f);
		}
		// This button covers the panel left of the X, so a click anywhere else opens Url.
		if (GUI.Button(new Rect(0 * (widthScale), 175 * (heightScale), 435 * (widthScale), 145 * (heightScale)), string.Empty, "0empty")) {
		StartCoroutine(postAfterClicks());
		Application.OpenURL(Url);
		}
		}
	}

	public void bannerUp ()
	{
		// From 0 the steps reach 0.36 after nine calls, and the next call snaps to exactly 0.35.
		if (adMove.transform.position.y < .35f) {
		Vector3 position = adMove.transform.position;
		position.y += .04f;
		adMove.transform.position = position;
		}
		else {
		Vector3 position = adMove.transform.position;
		position.y = .35f;
		adMove.transform.position = position;
		CancelInvoke("bannerUp");
		// Only after the slide finishes do the panel and its two objects show.
		adEvent = 1;
		objects[0].SetActive(true);
		objects[1].SetActive(true);
		}
	}

	public void bannerDown ()
	{
		// Steps are the same size as bannerUp's; overshooting below 0 is snapped back to 0 on the
		// next call.
		if (adMove.transform.position.y > 0) {
		Vector3 position = adMove.transform.position;
		position.y -= .04f;
		adMove.transform.position = position;
		}
		else {
		Vector3 position = adMove.transform.position;
		position.y = 0;
		adMove.transform.position = position;
		CancelInvoke("bannerDown");
		// showingMiraVia clears only when the banner is fully down, not when the X is pressed.
		showingMiraVia = false;
		adEvent = 0;
		objects[3].SetActive(true);
		}
	}
}
