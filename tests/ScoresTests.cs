/*
 * Drives the scores screen through the Game harness: each test starts from a player-prefs text,
 * presses Scores, then reads what the GUI drew. It checks the board, stats, name filtering,
 * posting, saved prefs, refusal reasons shown without Submit, and the fetch error without a
 * server.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ScoresTests {
	static void OpenScores(string prefs, bool server = true) {
		Game.Start(prefs, server);
		Game.Run(2.1f);
		Game.Press("Scores");
		Game.Run(1.3f);
	}

	static string Board() {
		// FindLast takes the latest scoreLabel drawn, so polling sees the board replace its
		// loading text.
		return GUI.drawn.FindLast(c => c.style == "scoreLabel").text;
	}

	[Fact]
	public void ScoresShowsTheBoardAndPostsTheFilteredNameWithTheExternalAddress() {
		OpenScores("NAME=Shit\nTIMEPLAYED=450\nREP=3\n");
		Scores scores = Game.Script<Scores>("Scores");
		Assert.True(Game.Until(() => scores.ipaddress == "127.0.0.1" && !Board().StartsWith("Loading")));
		Assert.StartsWith("1\n2\n3\n", GUI.drawn.Find(c => c.style == "scoreLabel").text);
		Assert.NotNull(Game.Find("Time: 450s"));
		Assert.NotNull(Game.Find("Rep: 3"));
		Assert.NotNull(Game.Find("poo"));
		Game.Press("Submit !");
		Assert.True(Game.Until(() => Board().Contains("poo 450")));
		Assert.NotNull(Game.Find("Score posted!\nThank you for playing!"));
		Game.Click(455, 20);
		string prefs = File.ReadAllText(Environment.GetEnvironmentVariable("PLAYERPREFS"));
		Assert.Contains("NAME=poo", prefs);
		Assert.Contains("TIMEPLAYEDSUBMITTED=450", prefs);

		// The saved prefs now hold TIMEPLAYEDSUBMITTED=450, equal to TIMEPLAYED, so reopening must
		// refuse a repeat post.
		OpenScores(prefs);
		Assert.NotNull(Game.Find("Score too similar to last submission."));
	}

	[Theory]
	[InlineData("NAME=a\nTIMEPLAYED=450\n", "Please enter a valid name before submitting your score.")]
	[InlineData("NAME=bob\nTIMEPLAYED=200\n", "Score too low, try playing the game first! :)")]
	[InlineData("NAME=bob\nTIMEPLAYED=450\nFULLBAN=1\n", "You are fully banned")]
	public void ScoresRefusesToSubmitWithAReason(string prefs, string reason) {
		OpenScores(prefs);
		Assert.NotNull(Game.Find(reason));
		Assert.Null(Game.Find("Submit !"));
	}

	[Fact]
	public void ScoresSaysWhyTheBoardCouldNotBeFetched() {
		// Empty prefs with server false make the board fetch fail, so the error prefix is
		// expected.
		OpenScores("", false);
		Assert.True(Game.Until(() => Board().StartsWith("There was an error getting the high score: ")));
	}
}
