/*
 * Fills one row of a booster shop list from a BoosterPurchase and turns a price-button click into
 * signalBoosterClick carrying the purchase's product. createRow must run before any click, since
 * the handler reads the stored purchase.
 */
using UnityEngine;

public class BoosterPopUpOneRow : MonoBehaviour {

	public 	System.Collections.Generic.List<Sprite> boostersSprites = new System.Collections.Generic.List<Sprite>() {};
	public UI2DSprite 				boosterIcon;
	public CandyLabel   			Quantity;
	public CandyButton 				priceButton;
	
	public CandyLabel          		salePercentage;
	public Transform          		saleLabel;
	
	public CandyLabel          		offerTitle;
	public Transform          		offerLabel;
	
	private BoosterPurchase 		purchase_info;
	
	[System.NonSerialized]
	public SignalBoosterPuchase signalBoosterClick = new SignalBoosterPuchase();
	
	public void createRow(BoosterPurchase purchase_info) {
		this.purchase_info = purchase_info;
		Quantity.text       =  purchase_info.boosterQuantity.ToString();
		if (purchase_info.isPopular) {
			offerTitle.text 	= Translation._("Popular");
		} else {
			offerLabel.gameObject.SetActive(false);
		}
		
		if (purchase_info.discount <= 0) {
			saleLabel.gameObject.SetActive(false);	
		} else {
			// A discount of 15 shows as "-15%"; zero or below hides the sale badge instead.
			salePercentage.text = '-' + purchase_info.discount.ToString() + '%';
		}
		
		priceButton.setCoinsQuantity(purchase_info.product.coinsPrice);
		
		// The booster's enum value indexes boostersSprites directly, so the list must follow that
		// enum's order and hold an entry for each value used.
		var booster_index = (int) purchase_info.boosterInfo.booster;
		boosterIcon.sprite2D = boostersSprites[booster_index];
		priceButton.signalOnClick.AddListener(onPriceButtonClick);
	}
	
	private void onPriceButtonClick() {
		signalBoosterClick.Invoke(purchase_info.product);
	}
}
