// This requires that the Unity Purchasing module is enabled. You can enable
// it in the Window->Services window.

using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// Unity IAP reports through OnInitialized/OnInitializeFailed, ProcessPurchase and
/// OnPurchaseFailed.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener
{
	// . Unity IAP objects 
	static IStoreController m_StoreController;

	/// <summary>
	/// Both references are static, so every instance shares one initialization. IsInitialized needs
	/// both.
	/// </summary>
	static IExtensionProvider m_StoreExtensionProvider; // Apple App Store-specific implementation of IAP features

	// Product identifiers for all products capable of being purchased: 
	// "convenience" general identifiers for use with Purchasing, and their store-specific identifier 
	// counterparts for use with and outside of Unity Purchasing. Define store-specific identifiers 
	// also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

	// General product identifiers for the consumable, non-consumable, and subscription products.
	// Use these handles in the code to reference which product to purchase. Also use these values 
	// when defining the Product Identifiers on the store.
	public static string kProductIDConsumable = "consumable";
	/// <summary>
	/// Only buyable if it is also a skin buyID, since InitializePurchasing registers no other skin
	/// product.
	/// </summary>
	public static string kProductIDNonConsumable =  "com.examplestudio.dashyknight.vikingskin";
	public static string kProductIDSubscription = "subscription";

	public static string kProductDisableAds = "";

	// Apple App Store-specific product identifier for the subscription product.
	private static string kProductNameAppleSubscription = "com.unity3d.subscription.new";

	// Google Play Store-specific product identifier subscription product.
	private static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";

	/// <summary>
	/// Pairs a localized price string with a skin id. Entries are appended, so each load call adds
	/// a new set.
	/// </summary>
	public List<KeyValuePair<string, int>> skinCosts = new List<KeyValuePair<string, int>>();

	void Start()
	{
		InitializePurchasing();
	}
	/// <summary>
	/// Call only after OnInitialized. Before that m_StoreController is null.
	/// </summary>
	public void loadLocaledPrizes()
	{
		// Skins with an empty buyID are not store products and are skipped. A null buyID would
		// throw.
		foreach (var skin in MainManager.Instance.skinCollection.Where(s => s.buyID.Length > 0).ToList())
		{
			skinCosts.Add(new KeyValuePair<string, int>(m_StoreController.products.WithID(skin.buyID).metadata.localizedPriceString,skin.id));
		}
	}
	/// <summary>
	/// Expects a store product ID (a buyID), not a numeric skin id.
	/// </summary>
	public string getLocalizedPrize(string skinID)
	{
		return m_StoreController.products.WithID(skinID).metadata.localizedPriceString;
	}

	public void InitializePurchasing()
	{
		// Create a builder, first passing in a suite of Unity provided stores.
		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());


		// Add a product to sell / restore by way of its identifier, associating the general identifier
		// with its store-specific identifiers.
		builder.AddProduct(kProductDisableAds, ProductType.NonConsumable);



		// Continue adding the non-consumable product.
		foreach(var skin in MainManager.Instance.skinCollection.Where(s => s.buyID.Length > 0).ToList())
		{
			// skinIDs is never cleared, so repeated initialization re-adds the same IDs.
			skinIDs.Add(skin.buyID);
		}
		foreach (var skin in skinIDs)
		{
			builder.AddProduct(skin, ProductType.NonConsumable);
			Debug.Log("ADDED " + skin);
		}
		// Asynchronous. Buying before OnInitialized fails with the not-initialized message.
		UnityPurchasing.Initialize(this, builder);
	}
	public List<string> skinIDs;

	bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}


	public void BuyDisableAds()
	{
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductDisableAds);
	}
	public void buySkin(string skinID)
	{
		Debug.Log("TRYING TO BUY SKIN");
		BuyProductID(skinID);
	}

	public void BuyNonConsumable()
	{
		// Buy the non-consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDNonConsumable);
	}


	public void BuySubscription()
	{
		// Buy the subscription product using its the general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(kProductIDSubscription);
	}


	/// <summary>
	/// Unavailable or uninitialized cases are shown to the player. Success or failure of a started
	/// purchase arrives later in the callbacks.
	/// </summary>
	public void BuyProductID(string productId)
	{
		// If Purchasing has been initialized ...
		if (IsInitialized())
		{
			// ... look up the Product reference with the general product identifier and the Purchasing 
			// system's products collection.
			Product product = m_StoreController.products.WithID(productId);

			// If the look up found a product for this device's store and that product is ready to be sold ... 
			if (product != null && product.availableToPurchase)
			{
				Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));// ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed asynchronously.
				m_StoreController.InitiatePurchase(product);
			}
			// Otherwise ...
			else
			{
				// ... report the product look-up failure situation  
				Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
				MainManager.Instance.ui.displayInfo("Not purchasing product.");
			}
		}
		// Otherwise ...
		else
		{
			// ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or retrying initialization.
			Debug.Log("BuyProductID FAIL. Not initialized.");
			MainManager.Instance.ui.displayInfo("Play Store is not initialized.");
		}
	}


	// Restore purchases previously made by this customer. Some platforms automatically restore purchases, like Google. 
	// Apple currently requires explicit purchase restoration for IAP, conditionally displaying a password prompt.
	public void RestorePurchases()
	{
		// If Purchasing has not yet been set up ...
		if (!IsInitialized())
		{
			// ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}

		// If we are running on an Apple device ... 
		if (Application.platform == RuntimePlatform.IPhonePlayer ||
			Application.platform == RuntimePlatform.OSXPlayer)
		{
			// ... begin restoring purchases
			Debug.Log("RestorePurchases started ...");

			// Fetch the Apple store-specific subsystem.
			var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			// Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
			// the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
			apple.RestoreTransactions((result) => {
				// The first phase of restoration. If no more responses are received on ProcessPurchase then 
				// no purchases are available to be restored.
				Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
			});
		}
		// Otherwise ...
		else
		{
			// We are not running on an Apple device. No work is necessary to restore purchases.
			Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
		}
	}


	//  
	// --- IStoreListener
	//
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		// Purchasing has succeeded initializing. Collect our Purchasing references.
		Debug.Log("OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
	}


	/// <summary>
	/// Matched by exact ordinal ID. Each skin product maps to a fixed unlockSkin argument, so a new
	/// purchasable skin needs its own branch or it falls to the unrecognized case.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		// A consumable product has been purchased by this user.
		if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}
		// Or ... a non-consumable product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, kProductDisableAds, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			MainManager.Instance.ui.displayInfo("Purchase successful, disabling ads. Thank you for your support!");
			MainManager.Instance.disableAds();
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.examplestudio.dashyknight.deathskin", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			MainManager.Instance.unlockSkin(7);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.examplestudio.dashyknight.fireknight", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			MainManager.Instance.unlockSkin(6);
		}
		else if (String.Equals(args.purchasedProduct.definition.id, "com.examplestudio.dashyknight.iceknight", StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
			MainManager.Instance.unlockSkin(9);
		}
		// Or ... a subscription product has been purchased by this user.
		else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
		{
			Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
		}
		// Or ... an unknown product has been purchased by this user.
		else
		{
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
		}

		// Return a flag indicating whether this product has completely been received, or if the application needs 
		// to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
		// saving purchased products to the cloud, and when that save is delayed. 
		return PurchaseProcessingResult.Complete;
	}


	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		// A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
		// this reason with the user to guide their troubleshooting actions.
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
	}
}
