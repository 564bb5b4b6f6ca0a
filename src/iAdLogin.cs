using UnityEngine;

/// <summary>
/// Shows Apple's ads: a banner, and an interstitial when one has loaded.
/// </summary>
[System.Serializable]
public class iAdLogin : MonoBehaviour
{
	private ADBannerView banner;
	private ADInterstitialAd interstitial;

	public void createBanner()
	{
		banner = new ADBannerView(ADBannerView.Type.Banner, ADBannerView.Layout.Bottom);
		banner.visible = true;
	}

	public void createInt()
	{
		interstitial = new ADInterstitialAd();
		if (interstitial.isAvailable) interstitial.Show();
	}
}
