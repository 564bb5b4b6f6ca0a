// Stand-in for the Unity engine's classes for Apple's ad service, ADBannerView and
// ADInterstitialAd (Unity is not on these machines): a request prints that it was made, and
// no ad is ever loaded.
namespace UnityEngine {
	public class ADBannerView {
		public enum Type { Banner }
		public enum Layout { Bottom }

		public bool visible;

		public ADBannerView(Type type, Layout layout) {
			Engine.Print("ad request: banner");
		}
	}

	public class ADInterstitialAd {
		public ADInterstitialAd() {
			Engine.Print("ad request: interstitial");
		}

		public bool isAvailable {
			get { return false; }
		}

		public void Show() {
		}
	}
}
