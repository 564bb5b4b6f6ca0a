/*
 * Plays the maps with the local game hosting and a Peer joined as b. On the touch maps, a tap
 * sounds on both players and moves the OthersTouch marker to the other player's tap. On Bass Drop
 * and Flappy Riffs the server runs the game while the joiner's input steers it, and the score and
 * best score reach both players' screens and saved prefs.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MapTests {
	[Theory]
	[InlineData("Drums", 100, 90, "Sound 5")]
	[InlineData("Keyboard", 55, 60, "Sound 2")]
	public void APadOrKeyPlaysHereAndOnTheOtherPlayerWithItsMarker(string map, float x, float y, string sound) {
		Game.Host(map);
		using (Peer b = Peer.Joiner("b")) {
			Assert.True(b.Saw("level: " + map));
			b.Send("click 20 30");
			Assert.True(b.Saw("sound: Sound 1"));
			Assert.True(Game.Until(() => Game.Printed("sound: Sound 1")));
			// The marker sits at the tap in screen fractions with y flipped: the click at (20, 30)
			// on the 480 by 320 screen gives x = 20 / 480 ≈ 0.042 and y = (320 − 30) / 320 ≈
			// 0.906.
			Vector3 marker = GameObject.Find("OthersTouch").transform.position;
			Assert.Equal(20 / 480f, marker.x, 3);
			Assert.Equal(290 / 320f, marker.y, 3);
			Game.Click(x, y);
			Assert.True(Game.Printed("sound: " + sound));
			Assert.True(b.Saw("sound: " + sound));
		}
	}

	static string Prefs(string path) {
		return File.ReadAllText(path);
	}

	[Fact]
	public void BassDropIsPlayedOnTheServerAndMirroredOnTheClient() {
		Game.Host("Bass");
		BassDrop game = Game.Script<BassDrop>("Main Camera");
		Transform catcher = GameObject.Find("Catcher").transform, drop = GameObject.Find("Drop").transform;
		// The catcher starts at x = 1, so the joiner's click can be seen moving it to 0.5 on the
		// host.
		catcher.position = new Vector3(1, catcher.position.y, catcher.position.z);
		using (Peer b = Peer.Joiner("b")) {
			Assert.True(b.Saw("level: Bass Drop"));
			b.Send("click 80 130");
			Assert.True(Game.Until(() => catcher.position.x == 0.5f));
			b.Send("show");
			// Vector3 prints at most two decimals, so the joiner's copy of the catcher shows as
			// (0.5, -2, 4.9).
			Assert.True(b.Saw("Object Catcher (0.5, -2, 4.9)"));
			Assert.True(Game.Until(() => drop.position.y > 14, 15, 2));
			Assert.True(Game.Until(() => drop.renderer.enabled, 5, 2));
			// Moving the catcher under the drop and then away again makes one catch score and
			// later drops miss, until lives fall to 2 and the round ends with a new best.
			catcher.position = new Vector3(drop.position.x, catcher.position.y, catcher.position.z);
			Assert.True(Game.Until(() => game.score > 0, 10, 2));
			catcher.position = new Vector3(1, catcher.position.y, catcher.position.z);
			Assert.Contains(Game.Output, line => line.StartsWith("sound: Sound ") && line != "sound: Sound 1");
			Assert.True(b.Shows("Catches: " + game.score));
			for (int i = 0; i < 40; i++) {
				b.Send("show");
				b.Send("wait 0.2");
			}
			Assert.True(b.Saw("Object Drop ", 15, " shown"));
			Assert.True(Game.Until(() => game.lives == 2, 15, 2));
			Assert.True(Game.Until(() => game.scoreHighest > 0, 60, 2));
			Assert.Equal(0, game.score);
			Assert.Contains("BASSDROP=" + game.scoreHighest, Prefs(Environment.GetEnvironmentVariable("PLAYERPREFS")));
			Assert.True(b.Shows("Highest: " + game.scoreHighest));
			Assert.Contains("BASSDROP=" + game.scoreHighest, Prefs(b.prefs));
		}
	}

	[Fact]
	public void FlappyRiffsIsPlayedOnTheServerAndMirroredOnTheClient() {
		Game.Host("Riffs");
		using (Peer b = Peer.Joiner("b")) {
			Assert.True(b.Saw("level: Flappy Riffs"));
			FlappyRiffs game = Game.Script<FlappyRiffs>("Main Camera");
			Transform guitar = GameObject.Find("Guitar").transform, riff = GameObject.Find("Riff").transform;
			float before = guitar.position.y;
			b.Send("click 160 130");
			Assert.True(Game.Until(() => guitar.position.y > before + 1));
			riff.position = guitar.position;
			Assert.True(Game.Until(() => game.score > 0, 2, 2));
			guitar.position = new Vector3(guitar.position.x, 6, guitar.position.z);
			Assert.True(b.Shows("Shreds: " + game.score));
			Assert.True(Game.Until(() => game.scoreHighest > 0 && game.score == 0, 10, 2));
			Assert.Contains("FLAPPYRIFFS=" + game.scoreHighest, Prefs(Environment.GetEnvironmentVariable("PLAYERPREFS")));
			Assert.True(b.Shows("Highest: " + game.scoreHighest));
			Assert.Contains("FLAPPYRIFFS=" + game.scoreHighest, Prefs(b.prefs));
		}
	}
}
