/*
 * Describes one coin pack for the shop, pairing an in-app product with an offer tag, discount,
 * label flag, coin amount and icon, and builds the confirmation shown after purchase. The two
 * UnityEvent subclasses give coin-pack and booster-product purchase events a fixed serializable
 * type.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class SignalCoinsPuchase : UnityEvent<CoinsPurchase>
{
}

[System.Serializable]
public class SignalBoosterPuchase : UnityEvent<InnerProduct>
{
}

public class CoinsPurchase {
    public InAppProduct product;
    // offers
	public Offer offer = Offer.None;
	public int discount = 0;
	public bool specialLabel = false;

	public int coinsQuantity = 10;
	public Image purchaseIcon = Image.CoinsSmall;
	public enum Offer {
		None,
		BestOffer,
		MostPopular
	}
	public enum Image {
		CoinsExtraSmall,
		CoinsSmall,
		CoinsMedium,
		CoinsLarge,
		CoinsExtraLarge
	}

    /// <summary>
    /// Builds a new object on every read; failure shows +0, and the success label keeps a literal
    /// {added_count} token.
    /// </summary>
    public PaymentConfirmationInfo confirmationInfo {
        get {
            PaymentConfirmationInfo c = new PaymentConfirmationInfo();
            c.icon = PaymentConfirmationInfo.Icon.Coins;
            c.quantity = coinsQuantity;
            c.failLabel = "+0";
            c.successLabel = "+{added_count} coins";

            return c;
        }
    }
}
