/*
 * Shows an online high-score table and lets the player submit their play time under a chosen name.
 * Start scales the skin to the screen, finds helper objects, and launches coroutines that build
 * the rank numbers and fetch the score text. After a short delay it reads the external IP, and
 * asks a web service instead if that looks local. Each frame OnGUI checks the name and score
 * against staticV state, sets notify, and draws Submit only when notify is empty. PostScore then
 * sends the score, and on a "done" reply records it, saves, sets justSubmitted and fetches the
 * table again.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Scores : MonoBehaviour
{
    /// <summary>
    /// Scale factors against a 480x320 layout, read from Screen when the component is constructed;
    /// on a 960x640 screen both are 2, so a 40-unit button is drawn 80 pixels wide.
    /// </summary>
    float widthScale = Screen.width / 480f;
    float heightScale = Screen.height / 320f;
    string inputField = string.Empty; //Enter your name in this box! :)
    public GUISkin customSkin;
    Vector2 scrollViewVector = Vector2.zero;

    /// <summary>
    /// Sent to the server as the row limit and also used by Positions as the count of rank numbers,
    /// so the two columns line up only while both use this one value.
    /// </summary>
    int getLimitScore = 25; //Handles how many highscores will be retreived and displayed.

    /// <summary>
    /// Drawn as the score column; holds a loading message, the server's raw reply text, or an error
    /// message.
    /// </summary>
    private string Score = "Loading..";
    private string secretKey = "YOUR_SECRET_KEY"; // Random key to prevent someone from copying your url and adding scores to your DB

    string ScoreUrl = "http://www.scoreboard.example/highscores/ScoresTP.php?";
    string positions = string.Empty;
    /// <summary>
    /// Counter for Positions; positions gathers the text "1\n2\n..." one rank at a time.
    /// </summary>
    int positionNo = 0;

    /// <summary>
    /// Multiplied once in Start by 3.4 (145 becomes 493), then by heightScale in OnGUI to give the
    /// scroll content height.
    /// </summary>
    int scrollheight = 145; //default setup;
    public string ipaddress = string.Empty;
    SaveAndLoad saveAndLoad;
    private GameObject button1;
    string notify = string.Empty;

    /// <summary>
    /// Set only after a confirmed post; it lets OnGUI skip the similar-score and recently-submitted
    /// rules so the success message can show.
    /// </summary>
    bool justSubmitted;

    iAdLogin IAdLogin;
    
    public IEnumerator Start()
    {
        // The custom style indexes 18 and 13 depend on the order of styles in the assigned skin.
        customSkin.customStyles[18].fontSize = (int)(16 * heightScale);
        customSkin.box.fontSize = (int)(16 * heightScale);
        customSkin.verticalScrollbar.fixedWidth = 35 * heightScale;
        customSkin.verticalScrollbarThumb.fixedWidth = 35 * heightScale;
        customSkin.verticalScrollbarThumb.overflow.left = (int)(-5 * heightScale);
        customSkin.verticalScrollbarThumb.overflow.right = (int)(5 * heightScale);
        customSkin.customStyles[13].fontSize = (int)(14 * heightScale);
        customSkin.label.fontSize = (int)(18 * heightScale);
        customSkin.button.fontSize = (int)(20 * heightScale);
        customSkin.textField.fontSize = (int)(16 * heightScale);
        button1 = GameObject.Find("Button1");
        // GameObject.Find returns null when no object has that name, so a missing SaveAndLoad or
        // iAdLoginManager object makes GetComponent throw and ends Start here.
        saveAndLoad = (SaveAndLoad)GameObject.Find("SaveAndLoad").GetComponent(typeof(SaveAndLoad));
        IAdLogin = (iAdLogin)GameObject.Find("iAdLoginManager").GetComponent(typeof(iAdLogin));
        // Both coroutines run alongside Start, which does not wait for them to finish.
        StartCoroutine(Positions());
        StartCoroutine(GetScore());
        scrollheight = (int)(scrollheight * 3.4f);
        inputField = staticV.name;
        yield return new WaitForSeconds(0.5f);
        // Half-second waits come before and after reading externalIP; an unassigned value or one
        // starting like a local network address sends the lookup to CheckIP.
        ipaddress = Network.player.externalIP;
        yield return new WaitForSeconds(0.5f);
        if (ipaddress == "UNASSIGNED_SYSTEM_ADDRESS" || ipaddress.Contains("192.168") || ipaddress.Contains("10.0"))
            StartCoroutine(CheckIP());
    }

    public IEnumerator CheckIP()
    {
        WWW myExtIPWWW = new WWW("http://checkip.dyndns.org");
        if (myExtIPWWW == null)
        {
            yield break;
        }
        yield return myExtIPWWW;
        string myExtIP = myExtIPWWW.text;
        // A failed check, or a reply without an address between ":" and "<", keeps the address.
        if (!string.IsNullOrEmpty(myExtIPWWW.error) || myExtIP.IndexOf(":") < 0 || myExtIP.LastIndexOf("<") < myExtIP.IndexOf(":") + 2)
        {
            yield break;
        }
        // Keeps the text from two characters after the first colon, skipping the colon and a
        // space, up to the next "<".
        myExtIP = myExtIP.Substring(myExtIP.IndexOf(":") + 2);
        myExtIP = myExtIP.Substring(0, myExtIP.IndexOf("<"));
        ipaddress = myExtIP;
    }

    public IEnumerator Positions()
    {
        // Adds one rank per frame, so with a limit of 25 it takes 25 frames to build "1\n" through
        // "25\n".
        while (positionNo < getLimitScore)
        {
            positionNo += 1;
            positions = positions + positionNo + "\n";
            yield return null;
        }
    }

    //Get the scores from the MySQL DB to display.
    public IEnumerator GetScore()
    {
        Score = "Loading....";
        WWWForm form = new WWWForm();
        form.AddField("limit", getLimitScore); //send to php file how many highscores we want to receive
        WWW www = new WWW(ScoreUrl, form);
        yield return www;
        // An error replaces the table text with the message, so the score column shows it instead.
        if (!string.IsNullOrEmpty(www.error))
        {
            Score = "There was an error getting the high score: " + www.error;
            print("There was an error getting the high score: " + www.error);
        }
        else Score = www.text;
    }

    //Post the new highscore to the DB.
    public IEnumerator PostScore()
    {
        Score = "Loading....";
        // This connects to a server side php script that will add the name and score to a MySQL DB.
        // Supply it with a string representing the players name and the players score.
        WWWForm form = new WWWForm();
        // Sends staticV.name, which OnGUI sets only once every rule passes, not the raw text box.
        form.AddField("name", staticV.name);
        form.AddField("timePlayed", staticV.timePlayed);
        form.AddField("ip", ipaddress);

        // Post the URL to the site and create a download object to get the result.
        WWW www = new WWW(ScoreUrl, form);
        yield return www;
        if (www.text == "done") //hacky :(
        {
            // Recording the submitted time makes the "too similar" rule block the next attempt
            // until more than 200 further seconds are played.
            staticV.timePlayedSubmitted = staticV.timePlayed;
            PlayerPrefs.SetInt("TIMEPLAYEDSUBMITTED", staticV.timePlayedSubmitted);
            if (saveAndLoad) saveAndLoad.saveGame();
            justSubmitted = true;
            StartCoroutine(GetScore());
        }
        else Score = "There was an error submitting: " + www.error;
    }
    
    public virtual void OnGUI()
    {
        // Nothing on this screen is drawn while MiraViaManager.showingMiraVia is true.
        if (!MiraViaManager.showingMiraVia)
        {
            GUI.skin = customSkin;
            if (GUI.Button(new Rect(435 * widthScale, 0 * heightScale, 40 * heightScale, 40 * heightScale), string.Empty, "back"))
            {
                if (button1) button1.audio.Play();
                if (saveAndLoad) saveAndLoad.saveGame();
                Application.LoadLevel("Menu"); //starts next level when used.
            }

            GUI.Box(new Rect(360 * widthScale, 54 * heightScale, 11 * heightScale, 11 * heightScale), string.Empty, "clock");
            GUI.Label(new Rect(374 * widthScale, 50 * heightScale, 104 * widthScale, 20 * heightScale), "Time: " + staticV.timePlayed + "s", "timer");

            GUI.Box(new Rect(360 * widthScale, 74 * heightScale, 11 * heightScale, 11 * heightScale), string.Empty, "star");
            GUI.Label(new Rect(374 * widthScale, 70 * heightScale, 104 * widthScale, 20 * heightScale), "Rep: " + staticV.rep, "timer");

            // The text field caps typing at 9 characters; the trim below also covers longer text
            // put into inputField elsewhere, such as the name copied in Start.
            inputField = GUI.TextField(new Rect(360* widthScale, 90 * heightScale, 120 * widthScale, 30 * heightScale), inputField, 9); //Player name input box.

            if (notify != string.Empty) GUI.Label(new Rect(360 * widthScale, 125 * heightScale, 117 * widthScale, 125 * heightScale), notify);

            if (inputField.Length > 9) inputField = inputField.Substring(0, 9);

            
            
            // Rules are tried in order and the first match sets notify, which hides Submit; with
            // timePlayed 500 and timePlayedSubmitted 350, 350 >= 300 gives "too similar" unless
            // justSubmitted is set.
            if (inputField.Length<2 || inputField.Length>9 || inputField.Contains("  ")) notify = "Please enter a valid name before submitting your score.";
            else if (staticV.timePlayed <= 200) notify = "Score too low, try playing the game first! :)";
            else if (staticV.timePlayedSubmitted >= staticV.timePlayed - 200 && !justSubmitted) notify = "Score too similar to last submission.";
            else if (staticV.hasSubmitted && !justSubmitted) notify = "Score recently submitted. Try playing some more."; //hasSubmitted true criteria met
            else if (staticV.fullBan == 1) notify = "You are fully banned";
            else if (staticV.tempBan) notify = "You are temporary banned";
            else if (staticV.hasSubmitted && justSubmitted) notify = "Score posted!\nThank you for playing!";
            else
            {
                // Reached only when every rule passes, so each frame the name is rewritten by both
                // filters and copied to staticV.name, and the text box shows the rewritten form.
                checkWords();
                checkDev();
                notify = string.Empty;
                staticV.name = inputField;
            }
            // notify is set earlier in the same frame, so any failing rule hides the button at
            // once.
            if (notify==string.Empty && GUI.Button(new Rect(375 * widthScale, 130 * heightScale, 90 * heightScale, 40 * heightScale), "Submit !"))
            { //Submit your score to the MySQL DB.
                if (button1) button1.audio.Play();
                // hasSubmitted is set before the reply comes back; until a "done" reply sets
                // justSubmitted, the recently-submitted message shows, and it keeps showing if the
                // post fails.
                staticV.hasSubmitted = true;
                StartCoroutine(PostScore());
                Debug.Log(staticV.timePlayedSubmitted + " : " + staticV.timePlayed);
                if (IAdLogin) IAdLogin.createInt(); 
            }

            GUI.Box(new Rect(5 * widthScale, 0 * heightScale, 100 * widthScale, 25 * heightScale), "Position");
            GUI.Box(new Rect(105 * widthScale, 0 * heightScale, 100 * widthScale, 25 * heightScale), "Name");
            GUI.Box(new Rect(205 * widthScale, 0 * heightScale, 100 * widthScale, 25 * heightScale), "Time");

            scrollViewVector = GUI.BeginScrollView(new Rect(0 * widthScale, 30 * heightScale, 348 * widthScale, 240 * heightScale), scrollViewVector, new Rect(0 * widthScale, 30 * heightScale, 305 * widthScale, scrollheight * heightScale));
            GUI.Label(new Rect(30 * widthScale, 30 * heightScale, 45 * widthScale, scrollheight * heightScale), positions, "scoreLabel");
            GUI.Label(new Rect(75 * widthScale, 30 * heightScale, 230 * widthScale, scrollheight * heightScale), Score, "scoreLabel");
            GUI.EndScrollView();
        }
    }

    /// <summary>
    /// Lowercases A to Z first so the lowercase patterns below match whatever case was typed, then
    /// swaps listed words for harmless ones, turns slashes and braces into "*", and shrinks runs of
    /// four repeated symbols or letters. Replacements run in order, so one result can feed a later
    /// pattern, and a longer output is cut back to 9 characters on the next frame.
    /// </summary>
    public virtual void checkWords() {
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


            //Avoids Bad Thought Stuff
            inputField = inputField.Replace("penis", "pasta");
            inputField = inputField.Replace("vagina", "oreo");
            inputField = inputField.Replace("asshole", "bottom");
            inputField = inputField.Replace("fuck", "love");
            inputField = inputField.Replace("bitch", "drink");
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

            inputField = inputField.Replace("/", "*");
            inputField = inputField.Replace("{", "*");
            inputField = inputField.Replace("}", "*");
            inputField = inputField.Replace("\\", "*");
            inputField = inputField.Replace("developer", "imposter");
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

            inputField = inputField.Replace("****", "#");
            inputField = inputField.Replace("$$$$", "€");
            inputField = inputField.Replace("%%%%", "§");

            inputField = inputField.Replace("wwww", "w");
            inputField = inputField.Replace("mmmm", "m");
            inputField = inputField.Replace("oooo", "o");
    }

    /// <summary>
    /// Runs right after checkWords and is skipped when staticV.DediServer is true; the space and
    /// colon forms are tried before the bare word so a neighbouring space or colon is removed along
    /// with it.
    /// </summary>
    public virtual void checkDev() {
        if(!staticV.DediServer)
        {
            inputField = inputField.Replace("Developer", "imposter");
            inputField = inputField.Replace(" developer", "imposter");
            inputField = inputField.Replace("developer ", "imposter");
            inputField = inputField.Replace("developer:", "imposter");
            inputField = inputField.Replace("developer", "imposter");
        }
    }
}
