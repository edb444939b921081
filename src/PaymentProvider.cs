/*
 * Singleton bridge to Unity IAP that registers the game's products, starts purchases and routes
 * store events to per-product callbacks. The call order is configure, then addProduct for each
 * product, then init. Products are indexed both by game id and by store id (store prefix plus id).
 * A buy callback waits in pending_products until the store reports success or failure. A purchase
 * that arrives with no waiting callback is marked pending and handed to the pending listener.
 * Every purchase stays unconfirmed in the store until confirmPayment.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;

public class PaymentProvider: IStoreListener {
	#region singleton
	private static PaymentProvider _instance = null;

	public static PaymentProvider Instance {
		get {
			if(_instance == null) {
				_instance = new PaymentProvider();
			}
			return _instance;
		}
	}
	#endregion

	public delegate void CallbackPending(InAppProduct product);
	public delegate void CallbackPurchase(PurchaseResult result);

	public class Params {
		public string storePrefix = string.Empty;
		public string googlePlayPublicKey = string.Empty;
	}

	Dictionary<string, InAppProduct> products = new Dictionary<string, InAppProduct>();
	Dictionary<string, InAppProduct> store_products = new Dictionary<string, InAppProduct>();
	/// <summary>
	/// Holds at most one waiting callback per game id.
	/// </summary>
	Dictionary<string, CallbackPurchase> pending_products = new Dictionary<string, CallbackPurchase>();

	Params _params;
	CallbackPending _pendingCallback;

	public void configure(Params args) {
		_params = args;
	}

	/// <summary>
	/// configure must run first, since _params is read here. Add throws on a duplicate id or store
	/// id; a null id is ignored.
	/// </summary>
	public void addProduct(string id, InAppProduct product) {
		if(id == null) return;
		product.id = id;
		product.storeId = _params.storePrefix + id;
		products.Add(id, product);
		store_products.Add(product.storeId, product);
	}

	IStoreController _store;
	IExtensionProvider _extensions;

	/// <summary>
	/// Registers every product as consumable. Only products added before this call are sent to the
	/// store.
	/// </summary>
	public void init() {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		foreach(string storeId in store_products.Keys) {
			builder.AddProduct(storeId, ProductType.Consumable);
		}
		
		builder.Configure<IGooglePlayConfiguration>().SetPublicKey(_params.googlePlayPublicKey);

		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Every failure path reports success = false with no transaction id. Buying a product that is
	/// already waiting fails rather than replacing the first callback. Before OnInitialized,
	/// isSupported is false and every buy fails.
	/// </summary>
	public void buyProduct(InAppProduct product, string payment_id, CallbackPurchase callback) {
		if(!isSupported) {
			PurchaseResult result = new PurchaseResult {
				success = false
			};
			callback(result);
			return;
		} 
		
		Product storeProduct = product.storeProduct;
		if(storeProduct == null || !storeProduct.availableToPurchase) {
			PurchaseResult result = new PurchaseResult {
				success = false
			};
			callback(result);
			return;
		}

		if(pending_products.ContainsKey(product.id)) {
			PurchaseResult error_result = new PurchaseResult{success = false};
			callback(error_result);
			return;
		}

		pending_products[product.id] = callback;
		
		// A product that already holds an unconfirmed purchase is delivered at once instead of
		// being charged again.
		if(product.isPending) {
			onProductPurchased(product.storeProduct);
		}else{
			startPurchase(product.storeProduct, payment_id);
		}
	}

	bool isSupported {
		get {
			return _store != null && _extensions != null;
		}
	}

	#region extension
	/// <summary>
	/// Attaches the store Product to each registered product and replaces its price with the
	/// store's localized price and currency code. Products the store does not return keep their old
	/// price and a null storeProduct, so buyProduct fails for them.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		_store = controller;
		_extensions = extensions;
		
		foreach(KeyValuePair<string, InAppProduct> pair in store_products) {
			InAppProduct product = pair.Value;
			Product store_product = _store.products.WithID(pair.Key);
			product.storeProduct = store_product;
			
			if(store_product != null) {
				InAppPrice price = new InAppPrice(store_product.metadata.localizedPrice, store_product.metadata.isoCurrencyCode);
				product.price = price;
			}
		} 
	}

	public void OnInitializeFailed(InitializationFailureReason error) {
		Debug.LogError("Can't inialize store=" + error);
	}

	/// <summary>
	/// Replays every product already marked pending, so a listener set late still sees them.
	/// pending must not be null when any product is pending.
	/// </summary>
	public void setPendingCallback(CallbackPending pending) {
		_pendingCallback = pending;
		foreach(InAppProduct item in pendingProducts) {
			_pendingCallback(item);
		}
	}

	/// <summary>
	/// Matches on the store-specific id, which for products added here is the store prefix plus the
	/// game id.
	/// </summary>
	InAppProduct getApplicationProduct(Product item) {
		if(store_products.ContainsKey(item.definition.storeSpecificId)) {
			return store_products[item.definition.storeSpecificId];
		}
		Debug.LogError("Product not found =" + item.definition.id);
		return null;
	}

	/// <summary>
	/// Removes the callback before invoking it, so the callback can start a new purchase of the
	/// same product. Returns false when nobody was waiting.
	/// </summary>
	bool callPaymentCallback(InAppProduct product, PurchaseResult result) {
		if(pending_products.ContainsKey(product.id)) {
			CallbackPurchase cb = pending_products[product.id];
			pending_products.Remove(product.id);
			cb(result);
			return true;
		} 
		return false;
	}

	/// <summary>
	/// Completes the store transaction only when a receipt is present, then clears the pending flag
	/// so the product leaves pendingProducts.
	/// </summary>
	public void confirmPayment(Product store_product) {
		if(store_product.hasReceipt) {
			_store.ConfirmPendingPurchase(store_product);
		}
		InAppProduct product = getApplicationProduct(store_product);
		if(product != null) {
			product.isPending = false;
		}
	}

	/// <summary>
	/// Always returns Pending, so the store keeps the transaction until confirmPayment. A waiting
	/// buyer gets success. Otherwise, if there is a receipt, the product is marked pending and the
	/// listener is told, e.g. for a purchase the store delivers before any buy call.
	/// </summary>
	PurchaseProcessingResult onProductPurchased(Product store_product) {
		InAppProduct product = getApplicationProduct(store_product);

		if(product != null) {
			PurchaseResult result = new PurchaseResult {
				success = true
			};
			string transactionId = getTransactionId(store_product);
			result.transactionId = transactionId;
			result.storeProduct = store_product;

			if(!callPaymentCallback(product, result)) {
				if(store_product.hasReceipt) {
					product.storeProduct = store_product;
					product.isPending = true;
					if(_pendingCallback != null) {
						_pendingCallback(product);
					}
				}
			}
		}

		return PurchaseProcessingResult.Pending;
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		Product product = e.purchasedProduct;

		return onProductPurchased(product);
	}

	/// <summary>
	/// The failure reason is dropped, and a failure with no waiting callback is ignored.
	/// </summary>
	public void OnPurchaseFailed(Product item, PurchaseFailureReason r) {
		InAppProduct product = getApplicationProduct(item);

		if(product != null) {
			PurchaseResult result = new PurchaseResult {
				success = false
			};
			callPaymentCallback(product, result);
		}
	}
	#endregion

	public InAppProduct getProduct(string id) {
		if(id == null) return null;
		// The dictionary indexer throws KeyNotFoundException for an unknown id.
		return products[id];
	}

	public List<InAppProduct> pendingProducts {
		get {
			// Builds a new list on each read.
			var res = new List<InAppProduct>();
			foreach(InAppProduct prod in products.Values) {
				if(prod.isPending) {
					res.Add(prod);
				}
			}
			return res;
		}
	}

	public class PurchaseResult {
		public bool success;
		public string transactionId;
		public Product storeProduct;
	}

	void startPurchase(Product product, string payload) {		
		_store.InitiatePurchase(product, payload);
	}

	/// <summary>
	/// Only receipts that parse as Google Play payloads yield an id, in the form "google::" +
	/// signature + "::" + json; anything else gives null.
	/// </summary>
	public string getTransactionId(Product purchased_product) {
		InAppGooglePlayInfo google_play_info = InAppGooglePlayInfo.getInfo(purchased_product);
		if(google_play_info != null) {
			return "google::" + google_play_info.signature + "::" + google_play_info.jsonData;
		}
		return null;
	}
}
