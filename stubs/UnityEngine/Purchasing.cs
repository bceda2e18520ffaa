// Stand-in for Unity IAP (UnityEngine.Purchasing), the store not rebuilt: it answers on a later frame,
// and a purchase fails unpaid unless a test's own call has set approvePurchases.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum FakeStoreUIMode
	{
		StandardUser
	}

	public enum InitializationFailureReason
	{
	}

	public enum PurchaseFailureReason
	{
		PaymentDeclined
	}

	public enum PurchaseProcessingResult
	{
		Complete
	}

	public class ProductDefinition
	{
		public string id;
	}

	public class Product
	{
		public ProductDefinition definition;
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string _id)
		{
			return all.Find(p => p.definition.id == _id);
		}
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController _controller, IExtensionProvider _extensions);
		void OnInitializeFailed(InitializationFailureReason _error);
		void OnPurchaseFailed(Product _item, PurchaseFailureReason _reason);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _args);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product _product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public interface IAppleExtensions
	{
		void RegisterPurchaseDeferredListener(Action<Product> _callback);
		void RestoreTransactions(Action<bool> _callback);
	}

	public class StandardPurchasingModule
	{
		public FakeStoreUIMode useFakeStoreUIMode;

		public static StandardPurchasingModule Instance()
		{
			return new StandardPurchasingModule();
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly ProductCollection products = new ProductCollection();

		public static ConfigurationBuilder Instance(StandardPurchasingModule _module)
		{
			return new ConfigurationBuilder();
		}

		/// <summary>
		/// The product type is ignored in this stub and products are matched by id alone, while
		/// Unity IAP keeps the type for each product.
		/// </summary>
		public ConfigurationBuilder AddProduct(string _id, ProductType _type)
		{
			products.all.Add(new Product { definition = new ProductDefinition { id = _id } });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static bool approvePurchases;

		public static void Initialize(IStoreListener _listener, ConfigurationBuilder _builder)
		{
			var store = new Store(_listener, _builder.products);
			// Initialization here always succeeds on the next frame and OnInitializeFailed is
			// never called, whereas Unity IAP can fail to initialize.
			PlayerLoop.NextFrame(() => _listener.OnInitialized(store, store));
		}

		private class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener listener;

			public Store(IStoreListener _listener, ProductCollection _products)
			{
				listener = _listener;
				products = _products;
			}

			public ProductCollection products { get; private set; }

			public void InitiatePurchase(Product _product)
			{
				PlayerLoop.NextFrame(() =>
					{
						if (approvePurchases)
						{
							listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = _product });
						}
						else
						{
							listener.OnPurchaseFailed(_product, PurchaseFailureReason.PaymentDeclined);
						}
					});
			}

			public T GetExtension<T>()
			{
				return (T)(object)this;
			}

			/// <summary>
			/// In this stub the callback is dropped and never called, while Unity IAP on Apple
			/// calls it when a purchase is deferred.
			/// </summary>
			public void RegisterPurchaseDeferredListener(Action<Product> _callback)
			{
			}

			// Nothing was bought before, so there is nothing to restore.
			public void RestoreTransactions(Action<bool> _callback)
			{
				_callback(true);
			}
		}
	}
}
