/*
 * Runs the game and checks the banner that MiraViaManager keeps on the menu. With the server, the
 * banner shows an ad listed in the server's ads.txt, opens into a full view whose box link prints
 * its address, and closes again with X. Without the server, it falls back to the offline image.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class BannerTests {
	[Fact]
	public void BannerShowsAnAdFromTheServerAndOpensIt() {
		Game.Start();
		MiraViaManager mira = Game.Script<MiraViaManager>("MiraViaManager");
		string[] ads = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(Game.Built("Server")), "ads.txt"));
		string[] fields = null;
		// 2.1 seconds of frames carry the game past the splash to the menu, where the banner
		// starts.
		Game.Run(2.1f);
		Assert.True(Game.Until(() => {
			string ad = System.Array.Find(ads, line => GUI.drawn.Exists(c => line.Contains("|" + c.text + "|")));
			fields = ad == null ? null : ad.Split('|');
			// An ads.txt line counts once one of its '|'-separated fields is drawn as a control's
			// text; its sixth field, fields[5], must then equal the green of objects[2]'s colour
			// scaled to 0-255 and rounded.
			return fields != null && (int)System.Math.Round(mira.objects[2].guiTexture.color.g * 255) == int.Parse(fields[5]);
		}));
		Assert.True(((Texture2D)mira.objects[3].guiTexture.texture).bytes.Length > 0);
		Assert.Same(mira.objects[3].guiTexture.texture, mira.objects[1].guiTexture.texture);
		Assert.Equal(mira.objects[2].guiTexture.color, mira.objects[0].guiTexture.color);

		Game.Click(240, 305);
		Assert.True(MiraViaManager.showingMiraVia);
		Assert.Null(Game.Find("Play Online"));
		Game.Run(0.5f);
		fields = System.Array.Find(ads, line => GUI.drawn.Exists(c => c.kind == "Box" && line.Contains("|" + c.text + "|"))).Split('|');
		Game.Click(200, 250);
		Assert.True(Game.Printed("url: " + fields[2]));
		Game.Press("X");
		Game.Run(0.1f);
		Game.Click(240, 305);
		Game.Run(0.6f);
		Assert.Equal(.35f, mira.adMove.transform.position.y);
		Game.Press("X");
		Game.Run(0.5f);
		Assert.False(MiraViaManager.showingMiraVia);
		Assert.NotNull(Game.Find("Play Online"));
	}

	[Fact]
	public void BannerFallsBackToTheOfflineAdWithoutTheServer() {
		Game.Start(server: false);
		MiraViaManager mira = Game.Script<MiraViaManager>("MiraViaManager");
		Assert.True(Game.Until(() => mira.objects[1].guiTexture.texture == mira.offlineImage));
		Assert.Same(mira.offlineImage, mira.objects[3].guiTexture.texture);
		Assert.NotNull(Game.Find("More awesome games !"));
	}
}
