/*
 * Keeps pools of ready banner ads per provider and hands them out. A provider queues loaded
 * banners, and getBanner removes one from the queue. When the banner leaves its place,
 * removeFromPlace adds its on-screen time and release hands it back. On return, a clicked banner
 * is destroyed. Any other banner is queued again and, once it has been on screen longer than the
 * provider's timeToLoadNext or asks for a reload, triggers loading one extra banner. A single
 * lazily created BannerAds maps provider ids to providers, and disableAds stops start from
 * loading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BannerAds
{
	public enum ProviderId
	{
		AdmobNativeExpress,
		FacebookNative,
		FacebookNative_Zone2,
		FacebookNative_Zone3
	}

    public class Banner
    {
        public BannerAds.Provider provider;

        public float timeShown = 0f;
        
        public float lastShowTime = 0f;
        
        public bool hasClicked;
        
        public bool nextIsLoaded;
        
        public bool isNotNative;
        
        public bool released;

        /// <summary>
        /// The base version only stamps the start time for finishImpression. FacebookNativeBanner
        /// reaches it through logImpression.
        /// </summary>
        public virtual void showInPlace(ChildPrefab banner_prefab)
        {
            this.lastShowTime = Time.realtimeSinceStartup;
        }

        public virtual void removeFromPlace()
        {
            this.finishImpression();
            this.release();
        }

        /// <summary>
        /// Adds the real seconds since the last showInPlace. For example, a banner shown at 100.0
        /// and removed at 112.5 adds 12.5 to timeShown.
        /// </summary>
        public void finishImpression()
        {
            float timeAfter = Time.realtimeSinceStartup - this.lastShowTime;
            this.timeShown += timeAfter;
        }

        public virtual void retain()
        {
            this.released = false;
        }

        /// <summary>
        /// The released flag makes a second release do nothing, so a banner is queued back at most
        /// once until retain clears the flag.
        /// </summary>
        public virtual void release()
        {
            if (!this.released)
            {
                this.released = true;
                this.provider.returnBanner(this);
            }
        }

        public virtual void hideNotNative()
        {
        }

        /// <summary>
        /// A clicked banner is not shown again, so returnBanner destroys it instead of requeueing
        /// it.
        /// </summary>
        public virtual bool canShowMore()
        {
            return (!this.hasClicked);
        }

        public virtual void destroy()
        {
            this.provider = null;
        }

        public virtual bool isTimeToLoadNext()
        {
            return false;
        }
    }

    public class Provider
    {
        public BannerAds.ProviderId id;

        /// <summary>
        /// The total on-screen seconds after which a returned banner triggers one more load. A
        /// value of 0 or less turns this off.
        /// </summary>
        public float timeToLoadNext = 60f;

        private Queue<BannerAds.Banner> banners = new Queue<BannerAds.Banner>();

        public virtual void start()
        {
            this.loadNewBanner();
        }

        public void registerBanner(BannerAds.Banner banner)
        {
            banner.provider = this;
            this.banners.Enqueue(banner);
        }

        public void returnBanner(BannerAds.Banner banner)
        {
            if (!banner.canShowMore())
            {
                banner.destroy();
            } 
            else
            {
                this.banners.Enqueue(banner);
                // nextIsLoaded limits this to one extra load per banner. For example, with 30 s, a
                // banner shown for 20 s and then 15 s has 35 s in total, so its second return
                // starts a new load while the banner stays queued as well.
                if (this.timeToLoadNext > 0f && !banner.nextIsLoaded && (banner.timeShown > this.timeToLoadNext || banner.isTimeToLoadNext()))
                {
                    banner.nextIsLoaded = true;
                    this.loadNewBanner();
                }
            }
        }

        public BannerAds.Banner getBanner()
        {
            if (this.hasFill())
            {
                // A dequeued banner belongs to the caller until release puts it back.
                return this.banners.Dequeue();
            }
            return null;
        }

        public bool hasFill()
        {
            Debug.Log("HasFill=" + this.id + " " + this.banners.Count);
            return this.banners.Count > 0;
        }

        public virtual void loadNewBanner()
        {
        }
    }
	
	private static BannerAds instance;
	
	private Dictionary<BannerAds.ProviderId, BannerAds.Provider> _provider = new Dictionary<BannerAds.ProviderId, BannerAds.Provider>();
	
	private bool _is_ads_enable = true;
	
	public bool isEnabled
	{
		get
		{
			return this._is_ads_enable;
		}
	}
	
	public void disableAds()
	{
		this._is_ads_enable = false;
	}
	
	private BannerAds()
	{
	}
	
	public static BannerAds Instance
	{
		get
		{
			if (BannerAds.instance == null)
			{
				BannerAds.instance = new BannerAds();
			}
			return BannerAds.instance;
		}
	}
	
	public void addProvider(BannerAds.ProviderId id, BannerAds.Provider provider)
	{
		provider.id = id;
		// A later provider with the same id replaces the earlier one.
		this._provider[id] = provider;
	}
	
	public void start()
	{
		// Each provider's start normally loads its first banner. Nothing loads while ads are
		// disabled.
		if (this.isEnabled)
		{
			foreach (KeyValuePair<BannerAds.ProviderId, BannerAds.Provider> entry in this._provider)
			{
				entry.Value.start();
			}
		}
	}
	
	public bool hasFill(BannerAds.ProviderId provider_id)
	{
		// Unknown ids report no fill instead of throwing.
		return this._provider.ContainsKey(provider_id) && this._provider[provider_id].hasFill();
	}
	
	public BannerAds.Banner getBanner(BannerAds.ProviderId provider_id)
	{
		if (!this._provider.ContainsKey(provider_id))
		{
			return null;
		}
		return this._provider[provider_id].getBanner();
	}
}
