using UnityEngine;
using GoogleMobileAds.Api;

public class AdsManager : MonoBehaviour {
	
	private BannerView bannerView;
	private AdRequest bannerRequest;
	private string bannerID = "YOUR_BANNER_AD_UNIT_ID";
	
	private AdRequest interstitialRequest;
	private InterstitialAd interstitial;
	private string interstitialID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
	
	/// <summary>
	/// Starting at minus the cooldown lets the first interstitial show straight away. Static, so the
	/// cooldown carries over scene loads.
	/// </summary>
	private static float lastInterstitialDisplayTime = -300f;
	private float interstitialCoolDown = 300f;
	
	void OnEnable() {
		InitBanner();
		InitInterstitial();
		RewardsManager.evRewardsComplete += HandleevRewardsComplete;
		GUIButton.ButtonReleased += HandleButtonClicked;
		// The handler must follow the current ad object, so it is subscribed after
		// InitInterstitial creates it.
		interstitial.AdClosed += HandleAdClosed;
	}

	void HandleAdClosed (object sender, System.EventArgs e)
	{
		// The closed ad is destroyed and replaced by a fresh one, so the handler moves off the old
		// object and onto the new one.
		interstitial.AdClosed -= HandleAdClosed;
		interstitial.Destroy();
		InitInterstitial();
		interstitial.AdClosed += HandleAdClosed;
	}

	private void InitBanner() {
		AdSize adSize = new AdSize(AdSize.Banner.Width, AdSize.Banner.Height);
		bannerView = new BannerView(bannerID , adSize, AdPosition.Bottom);
		AdRequest.Builder b = new AdRequest.Builder();
		bannerRequest = b.Build();
		bannerView.LoadAd(bannerRequest);
		// Loaded now but kept hidden until pause, game over or level complete.
		bannerView.Hide();
	}
	
	private void InitInterstitial() {
		interstitial = new InterstitialAd(interstitialID);
		interstitialRequest = new AdRequest.Builder().Build();
		interstitial.LoadAd(interstitialRequest);
	}
	
	void OnDisable() {
		RewardsManager.evRewardsComplete -= HandleevRewardsComplete;
		GUIButton.ButtonReleased -= HandleButtonClicked;
		interstitial.AdClosed -= HandleAdClosed;
		// The scene is going, so its banner goes with it; OnEnable makes both ads anew.
		bannerView.Hide();
		bannerView.Destroy();
		interstitial.Destroy();
	}
	
	private void HandleevRewardsComplete() {
		if (GameManager.Instance.gameOver) {
			// Shows only if loaded and more than 300 seconds have passed since the last one; the
			// banner shows on game over either way.
			if (interstitial.IsLoaded() && Time.time - lastInterstitialDisplayTime > interstitialCoolDown) {
				interstitial.Show();
				lastInterstitialDisplayTime = Time.time;
			}
			bannerView.Show();
		} else if (GameManager.Instance.levelComplete) {
			bannerView.Show();
		}
	}
	
	private void HandleButtonClicked(string name) {
		if (name == "Pause") {
			bannerView.Show();
		} else if (name == "Resume") {
			bannerView.Hide();
		}
	}
	
	/// <summary>
	/// Keeps the banner hidden after a scene change.
	/// </summary>
	private void OnLevelWasLoaded(int level) {
		if (bannerView != null)
			bannerView.Hide();
	}
}
