// Stand-in for the in-app purchase service (billing, plain stand-in): the store knows the products it
// was configured with and answers every purchase unpaid; only a test's own call to StandInStore.Pay makes it pay.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { NonConsumable }
	public enum PurchaseProcessingResult { Complete }
	public enum InitializationFailureReason { PurchasingUnavailable }
	public enum PurchaseFailureReason { PaymentDeclined }

	public interface IPurchasingModule { }
	public interface IStoreExtension { }

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<Product> products = new List<Product>();
		public static ConfigurationBuilder Instance(IPurchasingModule module) => new ConfigurationBuilder();

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new Product { definition = new ProductDefinition { id = id, storeSpecificId = id, type = type } });
			return this;
		}
	}

	public class ProductDefinition
	{
		public string id, storeSpecificId;
		public ProductType type;
	}

	public class ProductMetadata { public string localizedPriceString = "¥6.00"; }

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase = true;
	}

	public class ProductCollection
	{
		internal List<Product> all;
		public Product WithID(string id) => all.FirstOrDefault(p => p.definition.id == id);
	}

	public class PurchaseEventArgs { public Product purchasedProduct; }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IExtensionProvider { T GetExtension<T>() where T : IStoreExtension; }
	public interface IAppleExtensions : IStoreExtension { void RestoreTransactions(Action<bool> callback); }

	public static class UnityPurchasing
	{
		/// <summary>
		/// Calls OnInitialized at once and never OnInitializeFailed, unlike Unity IAP, which
		/// initialises asynchronously and can fail.
		/// </summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var store = new StandInStore(listener, builder.products);
			StandInStore.Current = store;
			listener.OnInitialized(store, store);
		}
	}

	public class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		/// <summary>The store of the last initialisation, for a test's own call to Pay.</summary>
		public static StandInStore Current { get; internal set; }
		readonly IStoreListener listener;
		public ProductCollection products { get; }

		internal StandInStore(IStoreListener listener, List<Product> all)
		{
			this.listener = listener;
			products = new ProductCollection { all = all };
		}

		/// <summary>
		/// Every purchase fails as PaymentDeclined, unlike Unity IAP, which opens the store's
		/// purchase flow.
		/// </summary>
		public void InitiatePurchase(Product product)
		{
			Debug.Log("Store: " + product.definition.id + " was not paid");
			listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
		}

		/// <summary>Only for a test: the purchase of this product is paid.</summary>
		public PurchaseProcessingResult Pay(string productId) => listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = products.WithID(productId) });

		public T GetExtension<T>() where T : IStoreExtension => (T)(object)this;

		/// <summary>
		/// Always calls back true without restoring anything.
		/// </summary>
		public void RestoreTransactions(Action<bool> callback) => callback(true);
	}
}
