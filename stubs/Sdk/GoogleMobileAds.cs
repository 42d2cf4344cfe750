// Stand-in for the Google Mobile Ads SDK (the old v3 API the capsule calls) and its Unity Ads
// mediation adapter: no ads are served. Loads succeed at once; Show raises opening, then (for a
// rewarded video) started and rewarded, then closed. What happens is logged.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId) { Debug.Log("MobileAds.Initialize: " + appId); }
		/// <summary>
		/// The body is empty here; in the SDK this sets whether the app pauses on iOS while a
		/// full-screen ad is shown.
		/// </summary>
		public static void SetiOSAppPauseOnBackground(bool pause) { }
	}

	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class AdSize
	{
		public int Width { get; }
		public int Height { get; }
		public AdSize(int width, int height) { Width = width; Height = height; }
		public static readonly AdSize Banner = new AdSize(320, 50);
	}

	public enum AdPosition { Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

	public class AdFailedToLoadEventArgs : EventArgs { public string Message { get; set; } }

	public class Reward : EventArgs
	{
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class BannerView
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public string AdUnitId { get; }
		/// <summary>Whether the banner is shown now.</summary>
		public bool Visible { get; private set; }
		public static BannerView Last { get; private set; }
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { AdUnitId = adUnitId; Last = this; }
		public void LoadAd(AdRequest request) { Visible = true; Debug.Log("BannerView loaded and shown: " + AdUnitId); OnAdLoaded?.Invoke(this, EventArgs.Empty); }
		public void Show() { Visible = true; Debug.Log("BannerView.Show"); }
		public void Hide() { Visible = false; Debug.Log("BannerView.Hide"); }
		public void Destroy() { Visible = false; Debug.Log("BannerView.Destroy"); }
	}

	public class InterstitialAd
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		bool loaded;
		public string AdUnitId { get; }
		public InterstitialAd(string adUnitId) { AdUnitId = adUnitId; }
		/// <summary>
		/// No load ever fails here, so OnAdFailedToLoad is never raised; the SDK loads over the
		/// network and raises it on failure.
		/// </summary>
		public void LoadAd(AdRequest request) { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
		public bool IsLoaded() { return loaded; }
		public void Destroy() { loaded = false; Debug.Log("InterstitialAd.Destroy"); }
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Debug.Log("InterstitialAd.Show: " + AdUnitId);
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class RewardBasedVideoAd
	{
		public event EventHandler<EventArgs> OnAdLoaded, OnAdOpening, OnAdStarted, OnAdClosed, OnAdLeavingApplication;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		bool loaded;
		public static RewardBasedVideoAd Instance { get; private set; } = new RewardBasedVideoAd();
		/// <summary>A fresh SDK, as at a new start of the app.</summary>
		public static void ResetInstance() { Instance = new RewardBasedVideoAd(); }
		public void LoadAd(AdRequest request, string adUnitId) { loaded = true; OnAdLoaded?.Invoke(this, EventArgs.Empty); }
		public bool IsLoaded() { return loaded; }
		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Debug.Log("RewardBasedVideoAd.Show");
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			// The reward is fixed here, and every event is raised inside Show; the SDK takes the
			// reward from the ad unit's settings and raises the events as the video plays.
			OnAdRewarded?.Invoke(this, new Reward { Type = "reward", Amount = 1 });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}

namespace GoogleMobileAds.Common.Mediation.UnityAds
{
	public interface IUnityAdsClient
	{
	}
}

namespace GoogleMobileAds.Android.Mediation.UnityAds
{
	using GoogleMobileAds.Common.Mediation.UnityAds;

	public class UnityAdsClient : IUnityAdsClient
	{
		public static UnityAdsClient Instance { get; } = new UnityAdsClient();
	}
}
