namespace AppodealAds.Unity.Common
{
	/// <summary>
	/// Callbacks for interstitial ad loading, display, closing and clicks.
	/// </summary>
	public interface IInterstitialAdListener
	{
		void onInterstitialLoaded ();
		void onInterstitialFailedToLoad ();
		void onInterstitialShown ();
		void onInterstitialClosed ();
		void onInterstitialClicked ();
	}
}
