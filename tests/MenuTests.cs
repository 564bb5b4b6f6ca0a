/*
 * Runs the local game from launch through the splash and menu. It checks the fade and its timings,
 * which objects stay alive into the menu, each menu button's highlight and scene, the Bonus links,
 * and the saved values reloaded and clamped on the next start.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests {
	[Fact]
	public void SplashFadesFpsShowsAndTheMenuFollowsWithTheKeptObjects() {
		Game.Start(server: false);
		GUITexture splash = Game.Script<GUITexture>("Splash");
		Game.Run(0.5f);
		// Half a second into the fade, the splash alpha lies between 0.2 and 0.3; by 1.1 seconds
		// the splash is disabled.
		Assert.InRange(splash.color.a, 0.2f, 0.3f);
		Game.Run(0.6f);
		Assert.False(splash.enabled);
		// 50 follows from the stub's fixed 0.02-second frames.
		Assert.Equal("FPS: 50", Game.Script<GUIText>("FPS").text);
		Assert.False(Game.Printed("level: Menu"));
		Game.Run(1);
		Assert.True(Game.Printed("level: Menu"));
		Assert.Null(GameObject.Find("Splash"));
		foreach (string kept in new[] { "SaveAndLoad", "iAdLoginManager", "MiraViaManager", "FPS" }) {
			Assert.NotNull(GameObject.Find(kept));
		}
		Assert.NotNull(Game.Find("Play Online"));
		Assert.NotNull(Game.Find("Bonus"));
		Assert.NotNull(Game.Find("Scores"));
	}

	[Theory]
	[InlineData("Play Online", 1, "Join")]
	[InlineData("Bonus", 2, "Bonus")]
	[InlineData("Scores", 3, "Scores")]
	public void EachMenuButtonGrowsItsHighlightThenLoadsItsScene(string button, int effect, string level) {
		Game.Menu();
		Transform highlight = GameObject.Find("Effect" + effect).transform;
		Game.Press(button);
		Assert.True(Game.Printed("sound: Button2"));
		Assert.Equal(button == "Play Online", Game.Printed("ad request: banner"));
		Game.Run(1);
		Assert.InRange(highlight.localScale.x, 1.5f, 3.1f);
		// effect % 3 + 1 names the next highlight (1 gives 2, 2 gives 3, 3 gives 1), which must
		// stay at scale 1 while the pressed one grows.
		Assert.Equal(1, GameObject.Find("Effect" + (effect % 3 + 1)).transform.localScale.x);
		Assert.False(Game.Printed("level: " + level));
		Game.Run(0.3f);
		Assert.True(Game.Printed("level: " + level));
	}

	[Fact]
	public void BonusOpensItsFourLinksAndGoesBackWithAnInterstitial() {
		Game.Menu();
		Game.Press("Bonus");
		Game.Run(1.3f);
		Game.Click(70, 60);
		Game.Click(200, 60);
		Game.Click(70, 180);
		Game.Click(200, 180);
		Assert.Equal(4, Game.Output.FindAll(line => line.StartsWith("url: http")).Count);
		Assert.True(Game.Printed("url: https://twitter.com/exampleuser"));
		Game.Click(455, 20);
		Assert.True(Game.Printed("ad request: interstitial"));
		// The interstitial request is printed before the level line, which must be the last
		// output.
		Assert.Equal("level: Menu", Game.Output[Game.Output.Count - 1]);
	}

	[Fact]
	public void SavedValuesComeBackInTheNextRunClamped() {
		// Each saved value is clamped on load: an empty NAME becomes anonymous, REP -5 becomes 0,
		// TIMEPLAYED 1000000000 becomes 999999999, BASSDROP 1234567 becomes 999999, FLAPPYRIFFS -3
		// becomes 0 and FULLBAN 7 becomes 1.
		Game.Start("NAME=\nREP=-5\nTIMEPLAYED=1000000000\nBASSDROP=1234567\nFLAPPYRIFFS=-3\nFULLBAN=7\n", false);
		Assert.Equal("anonymous", staticV.name);
		Assert.Equal(0, staticV.rep);
		Assert.Equal(999999999, staticV.timePlayed);
		Assert.Equal(999999, staticV.scoreHighestBassDrop);
		Assert.Equal(0, staticV.scoreHighestFlappyRiffs);
		Assert.Equal(1, staticV.fullBan);
		staticV.name = "amy";
		staticV.rep = 4;
		staticV.timePlayed = 300;
		staticV.scoreHighestFlappyRiffs = 12;
		Game.Script<SaveAndLoad>("SaveAndLoad").saveGame();

		Game.Start(File.ReadAllText(Environment.GetEnvironmentVariable("PLAYERPREFS")), false);
		Assert.Equal("amy", staticV.name);
		Assert.Equal(4, staticV.rep);
		Assert.Equal(300, staticV.timePlayed);
		Assert.Equal(999999, staticV.scoreHighestBassDrop);
		Assert.Equal(12, staticV.scoreHighestFlappyRiffs);
		Assert.Equal(1, staticV.fullBan);
	}
}
