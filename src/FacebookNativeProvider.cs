/*
 * Loads Audience Network native banners for one placement, tracks each one until its callback, and
 * registers only those that got an ad. A 30-second threshold triggers reloads.
 */
using System.Collections.Generic;

public class FacebookNativeProvider : BannerAds.Provider
{
	private string _placement_id;
	
	private List<FacebookNativeBanner> _loading = new List<FacebookNativeBanner>();
	
	private void onBannerReady(FacebookNativeBanner banner)
	{
		// Called once per banner, on success or on failure. Failed banners are disposed of instead
		// of queued.
		this._loading.Remove(banner);
		if (banner.hasAds)
		{
			this.registerBanner(banner);
		}
		else
		{
			banner.destroy();
		}
	}
	
	public override void start()
	{
		base.start();
	}
	
	public override void loadNewBanner()
	{
		base.loadNewBanner();
		FacebookNativeBanner banner = new FacebookNativeBanner();
		this._loading.Add(banner);
		banner.load(this._placement_id, new FacebookNativeBanner.Callback(this.onBannerReady));
	}
	
	public FacebookNativeProvider(string placement_id)
	{
		this.timeToLoadNext = 30f;
		this._placement_id = placement_id;
	}
}
