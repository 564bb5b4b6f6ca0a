/*
 * Moves player progress between staticV fields and PlayerPrefs. Awake runs one direction, chosen
 * by load. Both directions cap the counters at fixed maxima and replace a blank name with
 * "anonymous". Loading also raises negatives to zero and reads the ban flag and submitted time.
 * Saving does not write those two back.
 */
using System;
using UnityEngine;

[Serializable]public class SaveAndLoad : MonoBehaviour {
	public bool load = false;
	
	public virtual void Awake() {
		// loadGame never changes load, so only one of these two calls runs.
		if (load) loadGame();
		if (!load) saveGame();
	}
	
	public virtual void loadGame() {
		staticV.timePlayedSubmitted = PlayerPrefs.GetInt("TIMEPLAYEDSUBMITTED");
		
		staticV.timePlayed = PlayerPrefs.GetInt("TIMEPLAYED");
		// For example, a stored 1000000000 is cut to 999999999 and a stored -5 becomes 0.
		if (staticV.timePlayed >= 999999999) staticV.timePlayed = 999999999;
		if (staticV.timePlayed < 0) staticV.timePlayed = 0;
		
		staticV.rep = PlayerPrefs.GetInt("REP");
		if (staticV.rep >= 999999999) staticV.rep = 999999999;
		if (staticV.rep < 0) staticV.rep = 0;
		
		staticV.scoreHighestBassDrop = PlayerPrefs.GetInt("BASSDROP");
		if (staticV.scoreHighestBassDrop >= 999999) staticV.scoreHighestBassDrop = 999999;
		if (staticV.scoreHighestBassDrop < 0) staticV.scoreHighestBassDrop = 0;
		
		staticV.scoreHighestFlappyRiffs = PlayerPrefs.GetInt("FLAPPYRIFFS");
		if (staticV.scoreHighestFlappyRiffs >= 999999) staticV.scoreHighestFlappyRiffs = 999999;
		if (staticV.scoreHighestFlappyRiffs < 0) staticV.scoreHighestFlappyRiffs = 0;
		
		staticV.name = PlayerPrefs.GetString("NAME");
		// Only an empty name or one made of one to three spaces matches. Four spaces or a tab is
		// kept as is.
		if (staticV.name == "  " || staticV.name == "   " || staticV.name == " " || staticV.name == string.Empty) staticV.name = "anonymous";
		
		staticV.fullBan = PlayerPrefs.GetInt("FULLBAN");
		// Any positive ban value becomes 1. Zero or a negative value is left unchanged.
		if (staticV.fullBan >= 1) staticV.fullBan = 1;
	}
	
	public virtual void saveGame() {
		
		// Only upper limits are applied here, so a negative value is written as it stands.
		if (staticV.timePlayed >= 999999999) staticV.timePlayed = 999999999;
		
		if (staticV.rep >= 999999999) staticV.rep = 999999999;
		if (staticV.scoreHighestBassDrop >= 999999) staticV.scoreHighestBassDrop = 999999;
		if (staticV.scoreHighestFlappyRiffs >= 999999) staticV.scoreHighestFlappyRiffs = 999999;
		
		if (staticV.name == "  " || staticV.name == "   " || staticV.name == " " || staticV.name == string.Empty) staticV.name = "anonymous";
		
		PlayerPrefs.SetString("NAME", staticV.name);
		
		PlayerPrefs.SetInt("TIMEPLAYED", staticV.timePlayed);
		
		PlayerPrefs.SetInt("REP", staticV.rep);
		
		PlayerPrefs.SetInt("BASSDROP", staticV.scoreHighestBassDrop);
		
		PlayerPrefs.SetInt("FLAPPYRIFFS", staticV.scoreHighestFlappyRiffs);
		
		// Writes the preferences out now rather than leaving them until the application quits.
		PlayerPrefs.Save();
		
	}

}
