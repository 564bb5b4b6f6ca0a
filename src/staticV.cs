using UnityEngine;

[System.Serializable]
public class staticV : MonoBehaviour {
	[System.NonSerialized]
	public static string gameName = "Twitchy Played";
	[System.NonSerialized]
            
	public static bool DediServer;
	[System.NonSerialized]
            
	public static string name = string.Empty;
	[System.NonSerialized]
            
	public static string MapType = string.Empty;
	[System.NonSerialized]
            
	public static int PortNumber = 25006;
	[System.NonSerialized]
            
	public static int timePlayed;
	[System.NonSerialized]
            
	public static int timePlayedSubmitted;
	[System.NonSerialized]
            
	public static bool hasSubmitted;
	[System.NonSerialized]
            
	public static int rep;
	[System.NonSerialized]
            
	public static int repTimeoutStatic;
	[System.NonSerialized]
            
	public static bool tempBan;
	[System.NonSerialized]
            
	public static int fullBan;
	[System.NonSerialized]
            
	public static int PlayerAmount;
	[System.NonSerialized]
            
	public static int scoreHighestBassDrop;
	[System.NonSerialized]
            
	public static int scoreHighestFlappyRiffs;

	public staticV ()
	{
	}
	new public void Main ()
	{
	}
}
