/*
 * Price and product records for in-app purchases, plus a helper that pulls the Google Play
 * signature and JSON out of a purchased product's receipt.
 */
using UnityEngine.Purchasing;

public class InAppPrice {
	private decimal _amount;
	private string _str;
	private string _currency = "USD";

	public InAppPrice(decimal amount, string currency) {
		_amount = amount;
		_currency = currency;
	}

	public decimal amount {
		get {
			return _amount;
		}
	}

	public string currency {
		get {
			return _currency;
		}
	}

    /// <summary>
    /// The formatted text is cached on first call; amount and currency cannot change, but a culture
    /// change after that is not reflected.
    /// </summary>
    public override string ToString()
    {
        if (_str == null)
        {
            _str = CurrencyFormat.format(this);
        }
        return _str;
    }
}

public class InAppGooglePlayInfo {
	public string signature;
	public string jsonData;

	/// <summary>
	/// The receipt is a JSON wrapper whose "Payload" field is itself a JSON string holding
	/// "signature" and "json". Returns null when the receipt or the transaction id is missing.
	/// </summary>
	public static InAppGooglePlayInfo getInfo(Product purchased_product) {
		string receipt = purchased_product.receipt;
		string transactionId = purchased_product.transactionID;
		
		if(receipt != null && transactionId != null) {
			JSONObject receipt_wrapper = new JSONObject(receipt);
			string payload = receipt_wrapper.getString("Payload");
			JSONObject payload_data = new JSONObject(payload);
			return new InAppGooglePlayInfo() {
				signature = payload_data.getString("signature"),
				jsonData = payload_data.getString("json")
			};
		}
		return null;
	}
}

public class InAppProduct {
	public string id;
	public string storeId;
	public InAppPrice price;

	public Product storeProduct;
	/// <summary>
	/// True while a store purchase has been received but not yet confirmed.
	/// </summary>
	public bool isPending = false;

	/// <summary>
	/// Builds a product with only a price; PaymentProvider.addProduct sets id and storeId.
	/// </summary>
	public static InAppProduct create(decimal price_value, string currency = "USD") {
		InAppPrice price = new InAppPrice(price_value, currency);
		return new InAppProduct() {
			price = price
		};
	}

}
