/*
 * Fills a native ad view from a loaded Audience Network ad with its title, body, cover and icon
 * images and call-to-action text, and wires the button clicks.
 */
using AudienceNetwork;
using UnityEngine;

public class FacebookNativeAd : MonoBehaviour
{
	private NativeAd nativeAd;

    public CandyLabel adTitle;
    
    public CandyLabel adDescription;
    
    public CandyButton adCallToAction;
    
    public UI2DSprite adImage;
    
    public UI2DSprite adIcon;

    public GGButton adChoices;

    public void showNativeAd(NativeAd ad)
    {
        this.nativeAd = ad;
        this.showAd();
    }

    private void showAd()
    {
        this.adTitle.text = this.nativeAd.Title;
        this.adDescription.text = this.nativeAd.Body;
        this.adImage.sprite2D = this.nativeAd.CoverImage;
        this.adIcon.sprite2D = this.nativeAd.IconImage;
        this.adCallToAction.buttonText = this.nativeAd.CallToAction;
        // The listeners are attached here, so clicks do nothing until showNativeAd has set the ad.
        this.adCallToAction.signalOnClick.AddListener(onClick);
        this.adChoices.signalOnClick.AddListener(onAdChoices);
    }

    private void onClick()
    {
        // Reports the click to Audience Network through the SDK's external click call.
        this.nativeAd.ExternalClick();
        Debug.Log("FacebookNativeAd::Click");
    }

    private void onAdChoices()
    {
        Application.OpenURL("https://m.facebook.com/ads/ad_choices");
    }
}
