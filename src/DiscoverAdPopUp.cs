/// <summary>
/// A popup that shows a native ad banner. init logs an impression, and OnDisable finishes it. The
/// skip button closes the popup. createPopUp opens the "DiscoverAdPopUp" prefab and runs init
/// before the optional callback.
/// </summary>
public class DiscoverAdPopUp : PopUp
{
	[UnityEngine.Header("DiscoverAdPopUp config")]

	public CandyButton		skip;
	public FacebookNativeAd adViewer;

	FacebookNativeBanner banner;

	void init(FacebookNativeBanner banner)
	{
		this.banner = banner;
		skip.signalOnClick.AddListener(this.hide);
		adViewer.showNativeAd(banner.nativeAd);
		banner.logImpression();
	}

	void OnDisable() {
		// banner stays null if init never ran, and then there is no impression to finish.
		if (banner != null)
		{
			banner.finishImpression();
		}
	}

	public static void createPopUp(GameScene parent, FacebookNativeBanner banner, Callback<DiscoverAdPopUp> callback)
	{
		openPopUp<DiscoverAdPopUp>(parent, "DiscoverAdPopUp",
		(DiscoverAdPopUp popup)=>
		{
			popup.init(banner);
			if (callback != null)
			{
				callback(popup);
			}   
		});
	}
}
