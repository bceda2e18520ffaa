/*
 * Sets up Unity IAP with one consumable product and relays store results through static events.
 * OnInitEvent carries whether the store started; OnSuccessfulPurchaseEvent fires when
 * ProcessPurchase receives that product, which GameManager turns into extra searches.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System;

public class PurchasesService : Singleton<PurchasesService>, IStoreListener
{
	public bool Initialized { get; set; }
	/// <summary>
	/// Static so only one purchase runs at a time; set by PurchaseItem and cleared by
	/// ProcessPurchase or OnPurchaseFailed.
	/// </summary>
	public static bool PurchaseInProgress;

	public static event Action OnSuccessfulPurchaseEvent;

	public static event Action<bool> OnInitEvent;

	private IStoreController storeController;     
	private IAppleExtensions appleExtensions;

	public const string prod = "com.zenlebex.rogeneratorcuvinte.searchpack";

	private void Start()
	{
		Initialized = false;            
		var module = StandardPurchasingModule.Instance();
		module.useFakeStoreUIMode = FakeStoreUIMode.StandardUser;

		var builder = ConfigurationBuilder.Instance(module);
		builder.AddProduct(prod, ProductType.Consumable);
		UnityPurchasing.Initialize(this, builder);
	}

	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		storeController = controller;
		appleExtensions = extensions.GetExtension<IAppleExtensions>();
		appleExtensions.RegisterPurchaseDeferredListener(OnDeferred);
		Initialized = true;
		OnInitEvent.Fire(true);
	}

	private void OnDeferred(Product item)
	{
		
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		Debug.LogError("Initialization failed: " + error);
		Initialized = false;
		OnInitEvent.Fire(false);
	}        

	public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
	{           
		PurchaseInProgress = false;
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		if (e.purchasedProduct.definition.id == prod)
		{
			OnSuccessfulPurchaseEvent.Fire();
		}
		PurchaseInProgress = false;
		// Complete tells Unity IAP the consumable has been delivered, so the store does not hand
		// it back again.
		return PurchaseProcessingResult.Complete;
	}

	public void RestoreTransactions()
	{
		appleExtensions.RestoreTransactions(OnTransactionsRestored);
	}

	private void OnTransactionsRestored(bool success)
	{
	}

	public void PurchaseItem(string productId)
	{
		// A second request is ignored until the first one finishes or fails.
		if (PurchaseInProgress)
		{
			return;
		}
		// storeController is assigned only in OnInitialized, so this needs a successful
		// initialization first.
		Product product = storeController.products.WithID(productId);
		PurchaseInProgress = true;
		storeController.InitiatePurchase(product);
	}

	public void PurchaseProd()
	{
		PurchaseItem(prod);
	}
}
