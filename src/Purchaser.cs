/*
 * Connects the game to Unity IAP: Start registers two one-time products and three coin packs and
 * initializes the store with this object as its listener. Until OnInitialized stores the
 * controller, price lookups return an empty string and buy requests only log. Each completed
 * purchase arrives at ProcessPurchase, which credits it through Grant into the shared
 * DataManagerScript.dataManager, saves, shows the success panel and reports it complete. When the
 * store starts, one-time products that it reports as owned but the save lacks are granted again
 * and announced as restored.
 */
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// The kept "Purchaser": sets up the store with the game's five products, asks it for purchases and grants
/// what it completes in DataManagerScript.dataManager.
/// </summary>
public class Purchaser : MonoBehaviour, IStoreListener {

	// Remove ads and double coins are bought once; the coin packs are used up.
	public const string productRemoveAds = "remove_ads";
	public const string productDoubleCoins = "double_coins";
	public const string product450Coins = "coins_450";
	public const string product1100Coins = "coins_1100";
	public const string product3500Coins = "coins_3500";

	/// <summary>
	/// Null until OnInitialized, which is what GetCost and BuyProductID test.
	/// </summary>
	private IStoreController storeController;

	// Use this for initialization
	void Start () {
		ConfigurationBuilder builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
		builder.AddProduct (productRemoveAds, ProductType.NonConsumable);
		builder.AddProduct (productDoubleCoins, ProductType.NonConsumable);
		builder.AddProduct (product450Coins, ProductType.Consumable);
		builder.AddProduct (product1100Coins, ProductType.Consumable);
		builder.AddProduct (product3500Coins, ProductType.Consumable);
		// Initialize answers later, through OnInitialized or OnInitializeFailed.
		UnityPurchasing.Initialize (this, builder);
	}

	public string GetRemoveAdsProductCost () {
		return GetCost (productRemoveAds);
	}

	public string GetDoubleCoinsProductCost () {
		return GetCost (productDoubleCoins);
	}

	public string Get450Cost () {
		return GetCost (product450Coins);
	}

	public string Get1100Cost () {
		return GetCost (product1100Coins);
	}

	public string Get3500Cost () {
		return GetCost (product3500Coins);
	}

	// The store's price text, or "" before the store is ready.
	private string GetCost (string productId) {
		if (storeController == null) {
			return "";
		}
		// localizedPriceString is the price as the store formats it for the player's region.
		return storeController.products.WithID (productId).metadata.localizedPriceString;
	}

	public void BuyRemoveAds () {
		BuyProductID (productRemoveAds);
	}

	public void BuyDoubleCoins () {
		BuyProductID (productDoubleCoins);
	}

	public void Buy450Coins () {
		BuyProductID (product450Coins);
	}

	public void Buy1100Coins () {
		BuyProductID (product1100Coins);
	}

	public void Buy3500Coins () {
		BuyProductID (product3500Coins);
	}

	private void BuyProductID (string productId) {
		if (storeController != null) {
			// The outcome arrives later, through ProcessPurchase or OnPurchaseFailed.
			storeController.InitiatePurchase (storeController.products.WithID (productId));
		} else {
			Debug.Log ("BuyProductID: the store is not ready");
		}
	}

	public void OnInitialized (IStoreController controller, IExtensionProvider extensions) {
		storeController = controller;

		// What the store reports as owned and the save does not hold yet is restored.
		bool restored = false;
		// Only the two one-time products are checked, and a product that the save already holds is
		// not granted again.
		if (controller.products.WithID (productRemoveAds).hasReceipt && DataManagerScript.dataManager.hasPurchasedRemoveAds == false) {
			Grant (productRemoveAds);
			restored = true;
		}
		if (controller.products.WithID (productDoubleCoins).hasReceipt && DataManagerScript.dataManager.hasPurchasedDoubleCoins == false) {
			Grant (productDoubleCoins);
			restored = true;
		}
		// Saving and the messages happen once, however many products were restored, and not at all
		// when none were.
		if (restored) {
			DataManagerScript.dataManager.hasRestoredPurchases = true;
			DataManagerScript.dataManager.Save ();
			DataManagerScript.dataManager.ShowSuccessPanel ();
			DataManagerScript.dataManager.RestorePurchaseMessage ();
		}
	}

	public void OnInitializeFailed (InitializationFailureReason error) {
		Debug.Log ("OnInitializeFailed: " + error);
	}

	public PurchaseProcessingResult ProcessPurchase (PurchaseEventArgs args) {
		// An id that Grant does not know changes nothing, yet is still saved and reported
		// complete.
		Grant (args.purchasedProduct.definition.id);
		DataManagerScript.dataManager.Save ();
		DataManagerScript.dataManager.ShowSuccessPanel ();
		// Complete tells the store that the purchase is done, so it is not delivered again; the
		// grant is saved before that.
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason) {
		Debug.Log ("OnPurchaseFailed: " + product.definition.id + ", " + failureReason);
	}

	private void Grant (string productId) {
		if (productId == productRemoveAds) {
			DataManagerScript.dataManager.hasPurchasedRemoveAds = true;
			// Buying ad removal also takes down the banner at once.
			DataManagerScript.dataManager.DeleteBannerAd ();
		} else if (productId == productDoubleCoins) {
			DataManagerScript.dataManager.hasPurchasedDoubleCoins = true;
		} else if (productId == product450Coins) {
			// Packs add to the stored total, e.g. 100 coins plus coins_1100 make 1200.
			DataManagerScript.dataManager.coins = DataManagerScript.dataManager.coins + 450;
		} else if (productId == product1100Coins) {
			DataManagerScript.dataManager.coins = DataManagerScript.dataManager.coins + 1100;
		} else if (productId == product3500Coins) {
			DataManagerScript.dataManager.coins = DataManagerScript.dataManager.coins + 3500;
		}
	}
}
