/*
 * A banner backed by an Audience Network native ad. load registers the ad's events and, on
 * success, downloads the cover and icon images in a coroutine before reporting back, while a
 * failure reports back with hasAds still false. The callback runs at most once. Impressions are
 * logged manually on first show, a click marks the banner as spent, and five sticker showings ask
 * the provider to load another.
 */
using System.Collections;
using AudienceNetwork;
using UnityEngine;

public class FacebookNativeBanner : BannerAds.Banner
{
	public delegate void Callback(FacebookNativeBanner banner);
	
	public NativeAd nativeAd;
	
	public bool hasAds = false;
	
	private FacebookNativeBanner.Callback _callback;
	
	private bool impression_logged = false;
	
	private int sticker_shown = 0;
	
	public void load(string unit_id, FacebookNativeBanner.Callback callback)
	{
		this._callback = callback;
		this.isNotNative = false;
		NativeAd nativeAd = new NativeAd(unit_id);
		this.nativeAd = nativeAd;
		// Impressions are logged by this code rather than by the SDK, with EachSecond's object
		// registered as the view.
		nativeAd.RegisterGameObjectForManualImpression(EachSecond.Instance.gameObject);
		nativeAd.NativeAdDidFailWithError = delegate(string error)
		{
			Debug.Log("Native ad failed to load with error: " + error);
			this.OnAdLoadFailed();
		};
		nativeAd.NativeAdWillLogImpression = delegate
		{
			Debug.Log("Native ad logged impression.");
		};
		nativeAd.NativeAdDidClick = delegate
		{
			// Makes canShowMore false, so returnBanner destroys this banner.
			this.hasClicked = true;
		};
		nativeAd.NativeAdDidLoad = delegate
		{
			this.OnAdLoaded();
		};
		nativeAd.LoadAd();
	}
	
	private void OnAdLoadFailed()
	{
		if (this._callback != null)
		{
			this._callback(this);
			this._callback = null;
		}
	}
	
	/// <summary>
	/// The callback fires only after both image loads have completed.
	/// </summary>
	private IEnumerator loadAd()
	{
		yield return this.nativeAd.LoadCoverImage(this.nativeAd.CoverImageURL);
		yield return this.nativeAd.LoadIconImage(this.nativeAd.IconImageURL);
		this.hasAds = true;
		if (this._callback != null)
		{
			this._callback(this);
			this._callback = null;
		}
	}
	
	private void OnAdLoaded()
	{
		EachSecond.startCoroutine(this.loadAd());
	}
	
	public override void showInPlace(ChildPrefab banner_prefab)
	{
		this.logImpression();
		FacebookNativeAd facebookNativeAd = banner_prefab.create<FacebookNativeAd>();
		facebookNativeAd.showNativeAd(this.nativeAd);
	}
	
	public void logImpression()
	{
		// Stamps lastShowTime for finishImpression on every show, while the SDK impression is sent
		// only once.
		base.showInPlace(null);
		if (!this.impression_logged)
		{
			this.impression_logged = true;
			this.nativeAd.ExternalLogImpression();
		}
	}
	
	public override void destroy()
	{
		if (this.nativeAd != null)
		{
			this.nativeAd.Dispose();
		}
		base.destroy();
	}
	
	public void onShownAsSticker()
	{
		this.sticker_shown++;
	}
	
	public override bool isTimeToLoadNext()
	{
		// Sticker showings count toward a reload even without any on-screen time.
		return this.sticker_shown >= 5;
	}
}
