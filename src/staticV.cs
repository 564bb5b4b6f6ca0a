/*
 * Holds game-wide values in static fields, so all scripts share one copy that lasts across scene
 * loads and needs no instance of this component.
 */
using UnityEngine;

[System.Serializable]
public class staticV : MonoBehaviour {
	public static string gameName = "Twitchy Played";
	public static bool DediServer;
	/// <summary>
	/// This static field hides the inherited instance name, so staticV.name reads this string and
	/// not an object's name.
	/// </summary>
	public static string name = string.Empty;
	public static string MapType = string.Empty;
	public static int PortNumber = 25006;
	public static int timePlayed;
	public static int timePlayedSubmitted;
	public static bool hasSubmitted;
	public static int rep;
	public static int repTimeoutStatic;
	public static bool tempBan;
	public static int fullBan;
	public static int PlayerAmount;
	public static int scoreHighestBassDrop;
	public static int scoreHighestFlappyRiffs;
}
