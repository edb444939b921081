// Stand-in for Unity IAP's UnityPurchasing and the Google Play store behind it, a billing service
// that cannot be had here. Initialize offers the products the game registered, at the prices the
// game registers for them, and every purchase is declined (OnPurchaseFailed): the stand-in is
// unpaid. Only test code can switch it to paid (UnityPurchasing.paid is internal, visible to the
// Game.Tests assembly alone); then a purchase reaches ProcessPurchase with a Google Play receipt,
// and a purchase left unconfirmed is offered again at the next Initialize on the same device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using Facebook.MiniJSON;

[assembly: InternalsVisibleTo("Game.Tests")]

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

		/// <summary>Receipts paid but not yet confirmed, by device (GAME_DATA_DIR) and store id.</summary>
		static readonly Dictionary<string, Dictionary<string, string[]>> _unconfirmed = new Dictionary<string, Dictionary<string, string[]>>();

		/// <summary>Tests only: when true, purchases are paid instead of declined.</summary>
		internal static bool paid;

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
			Engine.Post(() => {
				listener.OnInitialized(store, store);
				foreach (KeyValuePair<string, string[]> pending in Unconfirmed) {
					Product product = store.products.WithID(pending.Key);
					if (product != null) {
						product.receipt = pending.Value[0];
						product.transactionID = pending.Value[1];
						listener.ProcessPurchase(new PurchaseEventArgs(product));
					}
				}
			});
		}

		static Dictionary<string, string[]> Unconfirmed {
			get {
				string device = Application.persistentDataPath;
				if (!_unconfirmed.ContainsKey(device)) {
					_unconfirmed[device] = new Dictionary<string, string[]>();
				}
				return _unconfirmed[device];
			}
		}

		sealed class StoreController : IStoreController, IExtensionProvider {
			readonly IStoreListener _listener;
			readonly ProductCollection _products = new ProductCollection();

			internal StoreController(IStoreListener listener) {
				_listener = listener;
			}

			public ProductCollection products { get { return _products; } }

			public void InitiatePurchase(Product product, string payload) {
				if (!paid) {
					Debug.Log("[Unity IAP] purchase of " + product.definition.id + " declined: the billing stand-in is unpaid");
					Engine.Post(() => _listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
					return;
				}
				string token = Guid.NewGuid().ToString("N");
				Dictionary<string, object> purchase = new Dictionary<string, object>();
				purchase["orderId"] = "GPA.standin-" + token.Substring(0, 16);
				purchase["packageName"] = "standin.package";
				purchase["productId"] = product.definition.storeSpecificId;
				purchase["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
				purchase["purchaseState"] = 0;
				purchase["developerPayload"] = payload;
				purchase["purchaseToken"] = token;
				string json = Json.Serialize(purchase);

				Dictionary<string, object> googlePlay = new Dictionary<string, object>();
				googlePlay["json"] = json;
				// A digest in place of Google's signature: nothing here holds the store's key.
				googlePlay["signature"] = Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(json)));
				Dictionary<string, object> receipt = new Dictionary<string, object>();
				receipt["Store"] = "GooglePlay";
				receipt["TransactionID"] = token;
				receipt["Payload"] = Json.Serialize(googlePlay);

				product.receipt = Json.Serialize(receipt);
				product.transactionID = token;
				Unconfirmed[product.definition.id] = new string[] { product.receipt, product.transactionID };
				Debug.Log("[Unity IAP] purchase of " + product.definition.id + " paid (test store)");
				Engine.Post(() => _listener.ProcessPurchase(new PurchaseEventArgs(product)));
			}

			/// <summary>The purchase is done; the product keeps its receipt, which the game still reads.</summary>
			public void ConfirmPendingPurchase(Product product) {
				Unconfirmed.Remove(product.definition.id);
			}
		}
	}
}
