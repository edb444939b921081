/*
 * Shows one banner in a UI slot, trying providers in the configured order and taking the first
 * that has a queued banner. The banner's prefab is built under bannerParent. Disabling the slot
 * hides the banner's non-native part, and destroying it returns the banner to its provider through
 * removeFromPlace.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BannerPlace : MonoBehaviour
{
    public List<BannerPlace.AdProvider> providersOrder;

    public UIWidget bannerParent;
    
    private BannerAds.Banner _banner;
    
    private bool _is_shown;

    [Serializable]
    public class AdProvider
    {
        public BannerAds.ProviderId provider;
        public GameObject prefab;
    }

    private void showBanner(BannerAds.Banner banner, BannerPlace.AdProvider provider)
    {
        this._banner = banner;
        this._banner.retain();
        this._banner.showInPlace(new ChildPrefab(this.bannerParent, provider.prefab));
    }

    public bool tryToShowAds()
    {
        if (BannerAds.Instance.isEnabled)
        {
            // The order of providersOrder sets the priority. Providers with no fill, or with no
            // registered provider, yield null and are skipped.
            foreach (BannerPlace.AdProvider ad_provider in this.providersOrder)
            {
                BannerAds.Banner banner = BannerAds.Instance.getBanner(ad_provider.provider);
                if (banner != null)
                {
                    this.showBanner(banner, ad_provider);
                    this._is_shown = true;
                    return true;
                }
            }
        }
        return false;
    }

    public bool isShown
    {
        get
        {
            return this._is_shown;
        }
    }

    /// <summary>
    /// With no banner yet, the place counts as native.
    /// </summary>
    public bool isNative
    {
        get
        {
            return this._banner == null || !this._banner.isNotNative;
        }
    }

    public void hideNotNative()
    {
        if (this._banner != null)
        {
            this._banner.hideNotNative();
        }
    }

    private void OnDisable()
    {
        this.hideNotNative();
    }

    private void OnDestroy()
    {
        // removeFromPlace adds the final on-screen time before the banner goes back to its
        // provider.
        if (this._banner != null)
        {
            this._banner.removeFromPlace();
        }
    }
}
