// Stand-in for Unity IAP's UnityPurchasing and the Google Play store behind it, a billing service
// that cannot be had here. Initialize offers the products the game registered, at the prices the
// game registers for them, and every purchase is declined (OnPurchaseFailed): the stand-in is
// unpaid, so no purchase is ever pending.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine.Purchasing {
	public static class UnityPurchasing {
		/// <summary>The store's price list in USD, by product id (a store id may carry a prefix).</summary>
		static readonly Dictionary<string, decimal> Prices = new Dictionary<string, decimal> {
			{ "coins_10", 0.99m },
			{ "coins_20", 1.99m },
			{ "coins_55", 4.99m },
			{ "coins_110", 9.99m },
			{ "coins_260", 20.99m },
			{ "coins_510", 39.99m },
			{ "coins_1300", 99.99m },
			{ "weekend_sale", 1.99m },
			{ "weekend_sale_2", 4.99m },
			{ "weekend_sale_3", 9.99m },
			{ "starter_pack_6", 5.99m },
		};

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) {
			StoreController store = new StoreController(listener);
			foreach (string id in builder._ids) {
				string known = null;
				foreach (string productId in Prices.Keys) {
					if (id.EndsWith(productId, StringComparison.Ordinal) && (known == null || productId.Length > known.Length)) {
						known = productId;
					}
				}
				if (known == null) {
					Debug.LogWarning("[Unity IAP] the store has no product " + id);
					continue;
				}
				ProductMetadata metadata = new ProductMetadata();
				metadata.localizedPrice = Prices[known];
				metadata.isoCurrencyCode = "USD";
				metadata.localizedPriceString = "$" + Prices[known].ToString("0.00", CultureInfo.InvariantCulture);
				metadata.localizedTitle = known;
				metadata.localizedDescription = string.Empty;
				store.products._byId[id] = new Product(new ProductDefinition(id), metadata);
			}
			Engine.Post(() => listener.OnInitialized(store, store));
		}

		sealed class StoreController : IStoreController, IExtensionProvider {
			readonly IStoreListener _listener;
			readonly ProductCollection _products = new ProductCollection();

			internal StoreController(IStoreListener listener) {
				_listener = listener;
			}

			public ProductCollection products { get { return _products; } }

			public void InitiatePurchase(Product product, string payload) {
				Debug.Log("[Unity IAP] purchase of " + product.definition.id + " declined: the billing stand-in is unpaid");
				Engine.Post(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
			}

			/// <summary>No purchase is ever pending here, so there is nothing to confirm.</summary>
			public void ConfirmPendingPurchase(Product product) {
			}
		}
	}
}
