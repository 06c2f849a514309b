// Stand-in for Unity IAP (UnityEngine.Purchasing): no store here. Initialize hands the builder's products to
// the listener at once; a purchase is unpaid (OnPurchaseFailed) unless a test sets UnityPurchasing.StandInPaid.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// Gives the game's store code the Unity IAP types it calls, with no store behind them.
	/// </summary>
	public enum ProductType { Consumable, NonConsumable }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, UserCancelled, PaymentDeclined, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public static class GooglePlay { public const string Name = "GooglePlay"; }
	public static class AppleAppStore { public const string Name = "AppleAppStore"; }

	// Store name -> store-specific id.
	public class IDs : Dictionary<string, string>
	{
		public new void Add(string id, string store) { this[store] = id; }
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			string storeId;
			// Takes the GooglePlay id on every platform, else the generic one; Unity IAP uses the
			// id for the store in use.
			if (!storeIDs.TryGetValue(GooglePlay.Name, out storeId)) storeId = id;
			products.Add(new Product(new ProductDefinition(id, storeId)));
			return this;
		}
	}

	public class ProductDefinition
	{
		public readonly string id, storeSpecificId;
		public ProductDefinition(string id, string storeSpecificId) { this.id = id; this.storeSpecificId = storeSpecificId; }
	}

	public class ProductMetadata { public string localizedPriceString = "--"; }	// no store to ask for prices

	public class Product
	{
		public readonly ProductDefinition definition;
		public readonly ProductMetadata metadata = new ProductMetadata();
		/// <summary>
		/// Always true here; in Unity IAP the store decides.
		/// </summary>
		public bool availableToPurchase { get { return true; } }
		public Product(ProductDefinition definition) { this.definition = definition; }
	}

	public class ProductCollection
	{
		readonly List<Product> all;
		public ProductCollection(List<Product> all) { this.all = all; }
		public Product WithID(string id) { return all.Find(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public readonly Product purchasedProduct;
		public PurchaseEventArgs(Product product) { purchasedProduct = product; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IAppleExtensions { void RestoreTransactions(Action<bool> callback); }
	public interface IExtensionProvider { T GetExtension<T>(); }

	public static class UnityPurchasing
	{
		// Set only by a test's own call; nothing in the game or the host program sets it.
		public static bool StandInPaid;

		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new Store(listener, builder.products);
			listener.OnInitialized(store, store);
		}

		class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener listener;
			public ProductCollection products { get; private set; }
			public Store(IStoreListener listener, List<Product> all) { this.listener = listener; products = new ProductCollection(all); }

			public void InitiatePurchase(Product product)
			{
				// The returned result is ignored, so Pending changes nothing here; Unity IAP keeps
				// a pending purchase until it is confirmed.
				if (StandInPaid) listener.ProcessPurchase(new PurchaseEventArgs(product));
				else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			}

			public T GetExtension<T>() { return this is T t ? t : default(T); }

			public void RestoreTransactions(Action<bool> callback) { callback(false); }	// nothing to restore
		}
	}
}
