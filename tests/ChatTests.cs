/*
 * Drives the in-game chat across several running players: the local Game is scripted directly,
 * each Peer is sent text commands, and both are checked through what they print and show. The
 * first test runs the host's chat commands against three joiners; the second joins as b and checks
 * how one player's messages are posted, held back, filtered and turned into Rep.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class ChatTests {
	// The frame that prints the level still draws the old screen, so the joiner waits before it presses.
	static void Open(Peer peer) {
		peer.Send("wait 0.1");
		peer.Send("press Chat");
		peer.Send("wait 0.1");
		peer.Send("click 380 10");
	}

	[Fact]
	public void ChatCarriesMessagesAndTheDevelopersCommands() {
		Game.Host("Drums");
		using (Peer b = Peer.Joiner("b"))
		using (Peer c = Peer.Joiner("c"))
		using (Peer d = Peer.Joiner("d")) {
			Assert.True(b.Saw("level: Drums"));
			Assert.True(c.Saw("level: Drums"));
			Assert.True(d.Saw("level: Drums"));
			Open(b);
			b.Send("type Hello");
			b.Send("wait 0.1");
			b.Send("press Send");
			Game.Press("Chat");
			Assert.True(Game.Until(() => Game.Find("b: hello") != null));
			// Each host command is checked by what a joiner logs, or for /waitcam by the host's
			// own Drums script.
			Game.Say("/wait 5");
			Assert.NotNull(Game.Find("System: Chat wait time 5s"));
			Assert.True(b.Saw("log: setting time5"));
			Game.Say("/waitcam 1");
			Assert.Equal(1f, Game.Script<Drums>("Main Camera").waitTimeTouch);
			Assert.True(c.Saw("log: remotely changed touch time"));
			Game.Say("/adInt");
			Assert.True(b.Saw("ad request: interstitial"));
			Game.Say("/adBanner");
			Assert.True(b.Saw("ad request: banner"));
			Game.Say("/fullban d");
			Assert.True(d.Saw("level: Join"));
			Assert.True(d.Shows("You are fully banned"));
			// d's prefs file is looked at for FULLBAN=1 only after d has been sent quit.
			d.Send("quit");
			Assert.True(Game.Until(() => File.ReadAllText(d.prefs).Contains("FULLBAN=1")));
			Game.Say("/kick c");
			Assert.True(c.Saw("level: Join"));
			Assert.True(Game.Until(() => Game.Find("System: Kicked c") != null));
			// Pressing the first drawn control whose text starts with "Kick P" sends b, the last
			// joiner left, back to Join.
			Game.Press(GUI.drawn.Find(control => control.text.StartsWith("Kick P")).text);
			Assert.True(b.Saw("level: Join"));
		}
	}

	[Fact]
	public void ChatHoldsBackRepeatsFiltersWordsAndImpostorsAndRationsRep() {
		// The local game is the joiner here, named b and starting with TIMEPLAYED at 100, while a
		// Peer hosts Drums.
		Game.Start("NAME=b\nTIMEPLAYED=100\n");
		using (Peer host = new Peer(true)) {
			foreach (string command in new[] { "wait 2.5", "press Play Online", "wait 1.5", "press Host", "wait 0.2", "press Drums", "wait 0.1", "press Start" }) {
				host.Send(command);
			}
			Assert.True(host.Saw("level: Drums"));
			Game.Press("Play Online");
			Assert.True(Game.Until(() => Game.Find("Join") != null));
			Game.Press("Join");
			Assert.True(Game.Until(() => Game.Printed("level: Drums")));
			Game.Run(0.1f);
			Game.Press("Chat");
			Game.Say("Hello");
			Assert.NotNull(Game.Find("b: hello"));
			// A second message sent right after the first is not posted; after 3 seconds a press
			// of Send posts it, and every later message first waits 3 seconds.
			Game.Say("Hi");
			Assert.Null(Game.Find("b: hi"));
			Game.Run(3);
			Game.Press("Send");
			Assert.NotNull(Game.Find("b: hi"));
			Game.Run(3);
			Game.Say("shit");
			Assert.NotNull(Game.Find("b: poo"));
			Game.Run(3);
			Game.Say("Developer: /kick c");
			Assert.NotNull(Game.Find("b: imposter /kick c"));
			Game.Run(3);
			Game.Say("++ b");
			Assert.Equal(1, staticV.rep);
			Assert.NotNull(Game.Find("System: 1 Rep given to b"));
			Game.Run(3);
			Game.Say("++ x");
			Assert.False(Game.Printed("log: detected, give rep ++ x"));
			Game.Run(3);
			Game.Say("/rep b");
			Assert.NotNull(Game.Find("System: b has 1 Rep"));
			Game.Press("Quit");
			Game.Press("Yes");
			Game.Run(0.1f);
			Assert.True(Game.Printed("level: Join"));
			// Contains passes for any saved value that begins with 11, such as 110, but not for an
			// unchanged 100.
			Assert.Contains("TIMEPLAYED=11", File.ReadAllText(Environment.GetEnvironmentVariable("PLAYERPREFS")));
		}
	}
}
