/*
 * Connects the game to the iOS store. Start subscribes to the store-init and transaction events,
 * registers the product ids and loads the store. A successful init sets the static isSuccess flag.
 * Each finished transaction is routed by its state: a purchase goes to UnlockProducts, which
 * grants the product's rewards and then calls Billing_Manager.openOK, and a restore goes to
 * RestoreProducts, which reapplies only the four packs.
 */
using UnityEngine;

public class iosBilling : MonoBehaviour {
	
	/// <summary>
	/// Set only after a successful store init, and never reset in this class.
	/// </summary>
	public static bool isSuccess;


	/// <summary>
	/// Enum member names are turned into product ids with ToString, so renaming a member changes
	/// the id sent to the store and matched in the handlers.
	/// </summary>
	public enum SKU{
		coins200,
		coins400k,
		funnypack,
		premiumpack,
		startuppack,
		totalpack,
		aims50,
		aims200,
		aims500,
		aimsunlim,
		fortune10,
		fortune30

	}


	void Start () {


		IOSInAppPurchaseManager.OnStoreKitInitComplete += OnStoreKitInitComplete;
		IOSInAppPurchaseManager.OnTransactionComplete += OnTransactionComplete;
		
		
		// Every id is added before LoadStore, so the store load includes all of them.
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(SKU.startuppack.ToString());
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(SKU.funnypack.ToString());
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(SKU.premiumpack.ToString());
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(SKU.totalpack.ToString());
		 
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(SKU.coins200.ToString());
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(SKU.coins400k.ToString());
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(SKU.aims50.ToString());
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(SKU.aims200.ToString());
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(SKU.aims500.ToString());
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(SKU.fortune10.ToString());
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.AddProductId(SKU.fortune30.ToString());

		ISN_Singleton<IOSInAppPurchaseManager>.Instance.LoadStore();
	}


	private void OnStoreKitInitComplete(ISN_Result result) {
		// Unsubscribes on the first callback, so the init result is handled only once per Start.
		IOSInAppPurchaseManager.OnStoreKitInitComplete -= OnStoreKitInitComplete;
		
		if(result.IsSucceeded) {
			Debug.Log("Inited successfully, Available products count: " + ISN_Singleton<IOSInAppPurchaseManager>.Instance.Products.Count.ToString());
			isSuccess = true;
		} else {
			Debug.Log("StoreKit Init Failed.  Error code: " + result.Error.Code + "\n" + "Error description:" + result.Error.Description);
		}
	}



	private  void OnTransactionComplete(IOSStoreKitResult response) {
		Debug.Log("OnTransactionComplete: " + response.ProductIdentifier);
		Debug.Log("OnTransactionComplete: state: " + response.State.ToString());
		// Deferred grants nothing; a reward comes only with a later Purchased transaction.
		switch (response.State) {
		case InAppPurchaseState.Purchased:
			UnlockProducts (response.ProductIdentifier);
			break;
		case InAppPurchaseState.Restored:
			RestoreProducts (response.ProductIdentifier);
			break;
		case InAppPurchaseState.Deferred:
			//iOS 8 introduces Ask to Buy, which lets parents approve any purchases initiated by children
			break ;
		case InAppPurchaseState.Failed:


			// A failed transaction only logs the error and shows a native popup with its code and
			// description; nothing is granted.
			Debug.Log("Transaction failed with error, code: " + response.Error.Code);
			Debug.Log("Transaction failed with error, description: " + response.Error.Description);
			
			IOSNativePopUpManager.showMessage("Error code: " + response.Error.Code, "Error: " + response.Error.Description);
			

			
			break;
		}

	}



	
	private void UnlockProducts(string ID) {
		// These flags are set on every purchase, whatever the product.
		Prefs.SetBool ("freeHints", true);
		Prefs.SetBool ("innap", true);
		PlayerPrefs.SetInt ("editor_lock", 1);
		// The checks are separate ifs, but an id equals at most one enum name, so only one block
		// runs. For example, coins200 adds 200000 money and 5 gems, while startuppack calls
		// GetStartUp and adds 50000 money and 20 hints.
		if (ID == SKU.funnypack.ToString ()) {
			
			Billing_Manager.GetFunny();
			mt.AddMoney(100000);
		} 
		if (ID == SKU.premiumpack.ToString ()) {

			Billing_Manager.GetPremium();
			mt.AddMoney(150000);
		} 
		if (ID == SKU.startuppack.ToString ()) {

			Billing_Manager.GetStartUp();
			mt.AddMoney(50000);
			mt.AddHints(20);
		} 
		if (ID == SKU.totalpack.ToString ()) {
			
			
			Billing_Manager.GetAllPack();
			mt.AddMoney(500000);
			mt.AddHints(1000000);
		} 
		
		if (ID == SKU.coins200.ToString ()) {
			mt.AddMoney(200000);	
			mt.AddGems(5);
		}
		
		if (ID == SKU.coins400k.ToString ()) {
			mt.AddMoney(400000);
			mt.AddGems(10);
		}
		
		if (ID == SKU.aims50.ToString ()) {
			mt.AddHints(50);                                 
		}
		
		if (ID == SKU.aims200.ToString ()) {
			mt.AddHints(200);        
		}
		
		if (ID == SKU.aims500.ToString ()) {
			mt.AddHints(500);        
		}

		if (ID == SKU.fortune10.ToString ()) {
			mt.AddGems(10);        
		}

		if (ID == SKU.fortune30.ToString ()) {
			mt.AddGems(30);        
		}
		
		// openOK runs after every purchase, including ids that matched no block.
		Billing_Manager.openOK();
	}



	private void RestoreProducts(string ID) {
		// Restoring sets the same flags and reapplies the pack effects, but it adds no money,
		// hints or gems, so a restored pack does not pay out its currency again.
		Prefs.SetBool ("freeHints", true);
		Prefs.SetBool ("innap", true);
		PlayerPrefs.SetInt ("editor_lock", 1);
		if (ID == SKU.funnypack.ToString ()) {
			
			
			Billing_Manager.GetFunny();
			
		} 
		if (ID == SKU.premiumpack.ToString ()) {
			
			Billing_Manager.GetPremium();
			
		} 
		if (ID == SKU.startuppack.ToString ()) {

			Billing_Manager.GetStartUp();
			
			} 
		if (ID == SKU.totalpack.ToString ()) {
			
			
			Billing_Manager.GetAllPack();
			
		} 
		
	}

	public static void BuyProduct(string sku){
		// Takes a raw id string; passing an SKU name keeps it matching the checks in
		// UnlockProducts.
		ISN_Singleton<IOSInAppPurchaseManager>.Instance.BuyProduct (sku);
	}


	


	void Update () {
	
	}
}
