// Stand-in for Unity IAP's (UnityEngine.Purchasing) configuration, listener and product types:
// the members the game's PaymentProvider and statistics providers use.
using System.Collections.Generic;

namespace UnityEngine.Purchasing {
	public enum ProductType {
		Consumable,
	}

	/// <summary>Never reported: the stand-in store always initializes.</summary>
	public enum InitializationFailureReason {
	}

	public enum PurchaseFailureReason {
		PaymentDeclined,
	}

	public enum PurchaseProcessingResult {
		Pending,
	}

	public interface IPurchasingModule {
	}

	public interface IStoreConfiguration {
	}

	public interface IGooglePlayConfiguration : IStoreConfiguration {
		void SetPublicKey(string key);
	}

	public interface IExtensionProvider {
	}

	public interface IStoreController {
		ProductCollection products { get; }
		void InitiatePurchase(Product product, string payload);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IStoreListener {
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public class StandardPurchasingModule : IPurchasingModule {
		public static StandardPurchasingModule Instance() {
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder {
		internal readonly List<string> _ids = new List<string>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) {
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type) {
			if (!_ids.Contains(id)) {
				_ids.Add(id);
			}
			return this;
		}

		public T Configure<T>() where T : IStoreConfiguration {
			return (T)(object)new GooglePlaySettings();
		}

		sealed class GooglePlaySettings : IGooglePlayConfiguration {
			public void SetPublicKey(string key) {
			}
		}
	}

	public class ProductDefinition {
		internal ProductDefinition(string id) {
			this.id = id;
			storeSpecificId = id;
		}

		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
	}

	public class ProductMetadata {
		public decimal localizedPrice { get; internal set; }
		public string isoCurrencyCode { get; internal set; }
		public string localizedPriceString { get; internal set; }
		public string localizedTitle { get; internal set; }
		public string localizedDescription { get; internal set; }
	}

	public class Product {
		internal Product(ProductDefinition definition, ProductMetadata metadata) {
			this.definition = definition;
			this.metadata = metadata;
		}

		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Always true here, while Unity reports whether the store offers the product.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public bool hasReceipt { get { return receipt != null; } }
		/// <summary>
		/// Has no setter, so receipt is always null and hasReceipt always false; Unity fills the
		/// receipt once the store has one for the product.
		/// </summary>
		public string receipt { get; }
		public string transactionID { get; }
	}

	public class ProductCollection {
		internal readonly Dictionary<string, Product> _byId = new Dictionary<string, Product>();

		public Product WithID(string id) {
			Product product;
			return id != null && _byId.TryGetValue(id, out product) ? product : null;
		}
	}

	/// <summary>Never made: the unpaid stand-in reaches no ProcessPurchase.</summary>
	public class PurchaseEventArgs {
		public Product purchasedProduct { get; }
	}
}
