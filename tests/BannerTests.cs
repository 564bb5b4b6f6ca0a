using System.IO;
using UnityEngine;
using Xunit;

public class BannerTests {
	[Fact]
	public void BannerShowsAnAdFromTheServerAndOpensIt() {
		Game.Start();
		MiraViaManager mira = Game.Script<MiraViaManager>("MiraViaManager");
		GUITexture smallImage = mira.objects[3].guiTexture;
		Assert.True(Game.Until(() => ((Texture2D)smallImage.texture).bytes.Length > 0));
		string[] ads = File.ReadAllLines(Path.Combine(Path.GetDirectoryName(Game.Built("Server")), "ads.txt"));
		string ad = System.Array.Find(ads, line => GUI.drawn.Exists(c => line.Contains("|" + c.text + "|")));
		string[] fields = ad.Split('|');
		Assert.Same(smallImage.texture, mira.objects[1].guiTexture.texture);
		Color border = mira.objects[2].guiTexture.color;
		Assert.Equal(int.Parse(fields[4]), (int)System.Math.Round(border.r * 255));
		Assert.Equal(border, mira.objects[0].guiTexture.color);

		Game.Run(2.1f);
		Game.Click(240, 305);
		Assert.True(MiraViaManager.showingMiraVia);
		Assert.Null(Game.Find("Play Online"));
		Game.Run(0.5f);
		Assert.NotNull(Game.Find(fields[3]));
		Game.Click(200, 250);
		Assert.True(Game.Printed("url: " + fields[2]));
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
