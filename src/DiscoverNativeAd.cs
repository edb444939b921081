/*
 * Shows a wobbling ad icon from the banner for its zone, and opens DiscoverAdPopUp with that
 * banner when clicked. In Awake, the object hides itself when no Facebook native banner is
 * available, or when hideForPaying is on and the player has paid before. The banner is retained
 * while shown and released on disable.
 */
using UnityEngine;

public class DiscoverNativeAd : MonoBehaviour {
	public bool 		hideForPaying = true;
	public GGButton		clickButton;
	public UTweenable	node;
	public UTweenManager tween;
	public UI2DSprite	adIcon;
	public BannerAds.ProviderId	zone;

	FacebookNativeBanner banner;

	bool canShowAds()
	{
		if (hideForPaying)
		{
			// Any entry in the payment history hides the ad.
			return Api.Instance.currentPlayer.paymentHistory.Count == 0;
		}
		return true;
	}

	void hideAds()
	{
		gameObject.SetActive(false);
	}

	void showIcon()
	{
		// Paired with release in OnDisable.
		banner.retain();
		adIcon.sprite2D = banner.nativeAd.IconImage;
		clickButton.signalOnClick.AddListener(onClick);

		// Multiplies each step's first argument, so 0.3, 0.6 and 0.3 become 0.6, 1.2 and 0.6. The
		// icon rotates to -5, then 5, then back to 0.
		float kIconRotation = 2f;
		tween.runAction(node,
		                UTweenAction.RepeatForever(
		                	UTweenAction.Ease(Easing.EaseOut, UTweenAction.RotateTo(0.3f * kIconRotation, -5f))
		                	.then(UTweenAction.Ease(Easing.EaseInOut, UTweenAction.RotateTo(0.6f * kIconRotation, 5f)))
		                	.then(UTweenAction.Ease(Easing.EaseIn, UTweenAction.RotateTo(0.3f * kIconRotation, 0))))
		);
	}

	void onClick()
	{
		// After OnDisable clears the banner, clicks are ignored. Awake does not run again when the
		// object is re-enabled.
		if (banner == null)
		{
			return;
		}

		DiscoverAdPopUp.createPopUp(GameScene.activeScene, banner,
		                            (DiscoverAdPopUp popup) => {
		});
	}

	void Awake() {
		if (!canShowAds())
		{
			hideAds();
			return;
		}

		// The as cast gives null for banners of any other type, and then the icon is hidden.
		banner = BannerAds.Instance.getBanner(zone) as FacebookNativeBanner;
		if (banner != null)
		{
			showIcon();
		}
		else
		{
			hideAds();
		}
	}

	void OnDisable() {
		if (banner != null)
		{
			banner.release();
			banner = null;
		}
	}
}
