/*
 * Checks the online lobby: a Peer or the local game hosts a map through the Host screen, and the
 * Join screen lists that game, joins it, or shows why it cannot. OpenJoin starts the local game
 * and waits out the splash and the menu effect before reaching Join. HostingPeer scripts the same
 * menu presses for a Peer, then starts Drums with a chosen number of presses on "-".
 */
using System;
using System.Net.Http;
using UnityEngine;
using Xunit;

public class LobbyTests {
	static void OpenJoin(string prefs = "", bool server = true, bool dedicated = false) {
		Game.Start(prefs, server, dedicated);
		// 2.1 seconds reach the menu, and 1.3 more let the Play Online effect finish loading Join,
		// the same timings the menu tests check.
		Game.Run(2.1f);
		Game.Press("Play Online");
		Game.Run(1.3f);
	}

	static Peer HostingPeer(int playersDown) {
		Peer host = new Peer(true);
		host.Send("wait 2.5");
		host.Send("press Play Online");
		host.Send("wait 1.5");
		host.Send("press Host");
		host.Send("wait 0.2");
		host.Send("press Drums");
		host.Send("wait 0.1");
		// Each "-" lowers the player limit from the 50 that the list shows with no presses; after
		// ten presses the list shows 2/2, so one joiner fills the game.
		for (int i = 0; i < playersDown; i++) {
			host.Send("press -");
		}
		host.Send("press Start");
		return host;
	}

	[Fact]
	public void JoinListsTheHostsGameAndJoinsIt() {
		using (Peer host = HostingPeer(0)) {
			Assert.True(host.Saw("level: Drums"));
			OpenJoin();
			Assert.True(Game.Until(() => Game.Find("1/50") != null, 6));
			Assert.NotNull(Game.Find("Drums"));
			Game.Press("Join");
			Assert.True(Game.Until(() => Game.Printed("level: Drums")));
			Assert.True(host.Saw("network: player 1 connected"));
		}
	}

	[Fact]
	public void AFullGameRefusesAndAnEndedOneFails() {
		using (Peer host = HostingPeer(10)) {
			Assert.True(host.Saw("level: Drums"));
			using (Peer first = Peer.Joiner("b")) {
				Assert.True(first.Saw("level: Drums"));
				OpenJoin();
				Assert.True(Game.Until(() => Game.Find("2/2") != null, 6));
				Game.Press("Join");
				Assert.True(Game.Until(() => Game.Find("Server\nfull") != null));
				// Disposing the host Peer ends its game: the joiner falls back to Join, and a
				// later Join on the stale entry fails.
				host.Dispose();
				Assert.True(first.Saw("level: Join"));
				Game.Run(2);
				Game.Press("Join");
				Assert.True(Game.Until(() => Game.Find("Connection\nfailed") != null));
			}
		}
	}

	[Theory]
	[InlineData("", false, false, "Server Offline or No Internet Connection")]
	[InlineData("FULLBAN=1\n", true, false, "You are fully banned")]
	[InlineData("", true, true, "Host")]
	public void JoinShowsWhatStandsInTheWay(string prefs, bool server, bool dedicated, string text) {
		OpenJoin(prefs, server, dedicated);
		Assert.True(Game.Until(() => Game.Find(text) != null));
		Assert.Equal(dedicated, Game.Find("Host") != null);
	}

	[Fact]
	public void HostStartsAListedServerWithItsMapPlayersAndPort() {
		OpenJoin(dedicated: true);
		Game.Press("Host");
		Game.Run(0.1f);
		Assert.Null(Game.Find("Start"));
		Game.Press("Drums");
		Game.Press("-");
		Game.Click(87, 190);
		Assert.NotNull(Game.Find("Players: 45"));
		Assert.NotNull(Game.Find("Port: 25007"));
		Game.Press("Start");
		Game.Run(0.1f);
		Assert.True(Game.Printed("level: Drums"));
		Assert.True(Network.isServer);
		string list = null;
		Assert.True(Game.Until(() => (list = new HttpClient().GetStringAsync("http://" + Game.Server + "/master/list?type=" + Uri.EscapeDataString(staticV.gameName)).Result).Contains("|25007|")));
		// A listed entry reads address|port|host name|map|players|limit; here it is the local host
		// on port 25007 with 1 of 45 players.
		Assert.Contains("127.0.0.1|25007|Developer|Drums|1|45", list);
	}

	[Fact]
	public void TheHostsMapLoadsOnEveryJoinerAndChangesFromTheAdminWindow() {
		Game.Host("Drums");
		using (Peer b = Peer.Joiner("b")) {
			Assert.True(b.Saw("level: Drums"));
			Game.Press("Chat");
			Game.Press("Keyboard");
			Game.Run(0.1f);
			Assert.True(Game.Printed("level: Keyboard"));
			Assert.True(Game.Printed("log: close chat 4"));
			Assert.True(b.Saw("level: Keyboard"));
			using (Peer c = Peer.Joiner("c")) {
				Assert.True(c.Saw("level: Keyboard"));
				// c joins after the map change and must go straight to Keyboard, never loading
				// Drums.
				Assert.False(c.Saw("level: Drums", 0));
				Game.Press("Chat");
				Game.Press("Quit");
				Game.Press("Yes");
				Assert.True(b.Saw("level: Join"));
				Assert.True(c.Saw("level: Join"));
			}
		}
	}
}
