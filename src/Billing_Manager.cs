/*
 * Keeps one persistent billing manager that wraps the native billing plugin. Start subscribes to
 * the billing events and asks the store for the product list, and the reply fills productsInfo
 * keyed by product identifier. Purchase, IsProductPurchased and GetLocalizePrice only work for
 * identifiers already in that dictionary, so calls made before the store replies do nothing,
 * return false or return "-". A verified, completed purchase goes to PurchaseApply, which grants
 * money, hints, gems and skin unlock flags, then shows a thank-you window through openOK.
 */
using System.Collections.Generic;
using VoxelBusters.NativePlugins;
using UnityEngine;

public class Billing_Manager : MonoBehaviour {

	public static Billing_Manager Instance;

    /// <summary>
    /// Member names double as store product identifiers, because Purchase(SKU) and PurchaseApply
    /// compare against sku.ToString(), so renaming a member changes the identifier sent to and
    /// matched from the store.
    /// </summary>
    public enum SKU
    {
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
		fortune30,
	}


    /// <summary>
    /// Filled only by OnDidFinishRequestForBillingProducts, so it stays empty until the store
    /// answers the request made in Start.
    /// </summary>
    public Dictionary<string, BillingProduct> productsInfo;
    public AudioClip sound;
    /// <summary>
    /// Static copy of sound, set in Awake, so that the static openOK can play it without an
    /// instance.
    /// </summary>
    public static AudioClip s;

    public bool IsSuccess { get { return NPBinding.Billing.IsAvailable(); } }

    void Awake ()
    {
    	s = sound;

        // Each Awake overwrites Instance, so the most recently awakened manager is the one the
        // static methods use.
        Instance = this;
		productsInfo = new Dictionary<string, BillingProduct>();

        // Keeps the manager, its product dictionary and its event subscriptions alive across scene
        // loads.
        DontDestroyOnLoad(gameObject);
    }

    // Use this for initialization
    void Start ()
    {
        Billing.DidFinishRequestForBillingProductsEvent   += OnDidFinishRequestForBillingProducts;
        Billing.DidFinishProductPurchaseEvent             += OnDidFinishProductPurchase;
        Billing.DidFinishRestoringPurchasesEvent          += OnDidFinishRestoringPurchases;

        // Retrieve products info
        NPBinding.Billing.RequestForBillingProducts();
    }

    void OnDisable ()
    {
        // Detaches the handlers that Start attached.
        Billing.DidFinishRequestForBillingProductsEvent   -= OnDidFinishRequestForBillingProducts;
        Billing.DidFinishProductPurchaseEvent             -= OnDidFinishProductPurchase;
        Billing.DidFinishRestoringPurchasesEvent          -= OnDidFinishRestoringPurchases;
    }

    public string GetLocalizePrice(string sku)
    {
    	// Returns "-" for any identifier the store has not yet reported.
    	return productsInfo.ContainsKey(sku) ? productsInfo[sku].LocalizedPrice : "-";
    }

    //! ------------------------------------------------------------
    //! EVENT HANDLING
    //! ------------------------------------------------------------
    
    private void OnDidFinishRequestForBillingProducts (BillingProduct[] _products, string _error)
    {
        // A null product array, as on a failed request, adds nothing, and _error is not examined.
        if (_products != null) {
              foreach (var item in _products)
                {
					// Dictionary.Add throws ArgumentException on a key that is already present, so
					// a product identifier reported twice stops the loop at that item.
					productsInfo.Add(item.ProductIdentifier,item);	
                }
        }
    }
    
    private void OnDidFinishProductPurchase (BillingTransaction transaction)
    {
        string sku = transaction.ProductIdentifier;
       
        // Both verification success and the PURCHASED state are required, so any other transaction
        // state grants nothing.
        if(transaction.VerificationState==eBillingTransactionVerificationState.SUCCESS&&transaction.TransactionState==eBillingTransactionState.PURCHASED)
        {
            PurchaseApply(sku);
        }
    }
 
    void OnDidFinishRestoringPurchases (BillingTransaction[] _transactions, string _error)
    {
    }


    //! ------------------------------------------------------------
    //! PUBLIC METHODS
    //! ------------------------------------------------------------
    
	public bool IsProductPurchased(string sku)
    {

        bool isPurchased = false;
        // Unknown identifiers report false without asking the plugin.
        if(productsInfo.ContainsKey(sku))
        {
            isPurchased = NPBinding.Billing.IsProductPurchased(productsInfo[sku]);
        }

        return isPurchased;
    }

    public void Purchase(string sku)
    {


        BillingProduct product = productsInfo.ContainsKey(sku)?productsInfo[sku]:null;


        // An identifier not in productsInfo is ignored silently, with no store call and no error.
        if(product!=null)
        {
            NPBinding.Billing.BuyProduct(product);
        }
    }

    /// <summary>
    /// False both when no manager exists and when the plugin says billing is unavailable.
    /// </summary>
    public static bool isSuccess { get { return Instance != null && Instance.IsSuccess; } }

    /// <summary>
    /// Enum overload that sends the member name as the product identifier, and does nothing if no
    /// manager has awakened.
    /// </summary>
    public static void Purchase(SKU sku)
    {
        if (Instance != null)
            Instance.Purchase(sku.ToString());
    }

    public static void ConsumePurchase(SKU sku)
    {
        // Forwards to the normal purchase, so it starts the same store flow as Purchase(SKU).
        Purchase(sku);
    }

	//Методы для начисления наград за покупки
    void PurchaseApply(string sku)
    {

       
        // Each branch grants one pack, and since enum names are distinct at most one branch
        // matches. Every branch sets "innap" and calls openOK, and every branch except the two
        // fortune packs also sets "freeHints".
        if(sku==SKU.startuppack.ToString())
        {
            GetStartUp();
            // startuppack example: GetStartUp unlocks the 14 easy skins, then 250000 money and 20
            // hints are added.
            mt.AddMoney(250000);
			Prefs.SetBool("freeHints",true);
			mt.AddHints(20);
			Prefs.SetBool("innap",true);
			openOK();
        }
		if(sku==SKU.funnypack.ToString())
		{
			GetFunny();
			mt.AddMoney(250000);
			Prefs.SetBool("freeHints",true);
			Prefs.SetBool("innap",true);
			openOK();
	    }
		if(sku==SKU.premiumpack.ToString())
		{
			GetPremium();
			mt.AddMoney(500000);
			Prefs.SetBool("freeHints",true);
			Prefs.SetBool("innap",true);
			openOK();
		}
		if(sku==SKU.totalpack.ToString())
		{
			// totalpack unlocks every skin written by GetStartUp, GetPremium, GetFunny and
			// GetFlags, then adds 5000000 money and 1000000 hints.
			GetAllPack();
			mt.AddMoney(5000000);
			Prefs.SetBool("freeHints",true);
			mt.AddHints(1000000);
			Prefs.SetBool("innap",true);
			openOK();
		}
		if(sku==SKU.coins200.ToString())
		{
			mt.AddMoney(200000);
			Prefs.SetBool("freeHints",true);
			mt.AddHints(30);
			Prefs.SetBool("innap",true);
			openOK();
		}
		if(sku==SKU.coins400k.ToString())
		{
			mt.AddMoney(400000);
			Prefs.SetBool("freeHints",true);
			mt.AddHints(60);
			Prefs.SetBool("innap",true);
			openOK();
		}
		if(sku==SKU.aims50.ToString())
		{
			mt.AddHints(50);

			Prefs.SetBool("freeHints",true);
			Prefs.SetBool("innap",true);
			openOK();
		}
		if(sku==SKU.aims200.ToString())
		{
			mt.AddHints(200);
			
			Prefs.SetBool("freeHints",true);
			Prefs.SetBool("innap",true);
			openOK();
		}
		if(sku==SKU.aims500.ToString())
		{
			mt.AddHints(500);
			
			Prefs.SetBool("freeHints",true);
			Prefs.SetBool("innap",true);
			openOK();
		}
		
		if(sku==SKU.aimsunlim.ToString())
		{
			mt.AddHints(1000000);
			
			Prefs.SetBool("freeHints",true);
			Prefs.SetBool("innap",true);
			openOK();
		}
		if(sku==SKU.fortune10.ToString())
		{
			mt.AddGems(10);
			
			Prefs.SetBool("innap",true);
			openOK();
		}
		if(sku==SKU.fortune30.ToString())
		{
			mt.AddGems(30);
			
			Prefs.SetBool("innap",true);
			openOK();
		}
    }

    public static void GetStartUp()
    {
	   // Writes isBuy-easy0 through isBuy-easy13, 14 keys, each set to 1.
	   for(int i=0;i<14;i++)
	   {
		   string name="easy"+i;
		 PlayerPrefs.SetInt("isBuy-"+name,1);
	   }
    }

    public static void GetFunny()
    {
	   // The d3D and premium keys here and in GetPremium do not overlap. Together they cover d3D0
	   // to d3D12 and premium3 to premium9.
	   PlayerPrefs.SetInt("isBuy-d3D1",1);

	   PlayerPrefs.SetInt("isBuy-d3D2",1);
	   PlayerPrefs.SetInt("isBuy-d3D3",1);
	   PlayerPrefs.SetInt("isBuy-d3D5",1);
	   PlayerPrefs.SetInt("isBuy-d3D6",1);
	   PlayerPrefs.SetInt("isBuy-d3D9",1);
	   PlayerPrefs.SetInt("isBuy-d3D10",1);
	   
	   
	    
	   
	   PlayerPrefs.SetInt("isBuy-premium3",1);
	   PlayerPrefs.SetInt("isBuy-premium5",1);
	   PlayerPrefs.SetInt("isBuy-premium6",1);
    }

    public static void GetPremium()
    {
	   PlayerPrefs.SetInt("isBuy-d3D0",1);
	   PlayerPrefs.SetInt("isBuy-d3D4",1);
	
	   
	   
	   PlayerPrefs.SetInt("isBuy-d3D7",1);
	   PlayerPrefs.SetInt("isBuy-d3D8",1);
	   
	   
	   PlayerPrefs.SetInt("isBuy-d3D11",1);
	   PlayerPrefs.SetInt("isBuy-d3D12",1);
	   
	
	   
	   PlayerPrefs.SetInt("isBuy-premium4",1);
	   PlayerPrefs.SetInt("isBuy-premium7",1);
	   PlayerPrefs.SetInt("isBuy-premium8",1);
	   PlayerPrefs.SetInt("isBuy-premium9",1);
    }

	public static void GetFlags()
	{
		
	   // Writes isBuy-flags0 through isBuy-flags42, 43 keys.
	   for(int i=0;i<43;i++)
	   {
		   string name="flags"+i;
		   PlayerPrefs.SetInt("isBuy-"+name,1);
	   }
	}

    public static void GetAllPack()
    {
       // Writes the union of the four pack helpers. It does not include the d3D13 to d3D16 keys
       // set by GetNewYearSkins.
       GetStartUp();
       GetPremium();
       GetFunny();
       GetFlags();
    }
	public static void GetNewYearSkins()
	{
		PlayerPrefs.SetInt("isBuy-d3D13",1);
		PlayerPrefs.SetInt("isBuy-d3D14",1);
		PlayerPrefs.SetInt("isBuy-d3D15",1);
		PlayerPrefs.SetInt("isBuy-d3D16",1);
	}

    public static void openOK()
    {
        // Sets editor_lock, plays the stored clip at the origin at 0.3 volume if one was assigned,
        // then instantiates the "ok" prefab from Resources and fills its win component with the
        // localized "senk" and "senkfull" texts.
        PlayerPrefs.SetInt("editor_lock",1);
    if (s != null)
    {
        AudioSource.PlayClipAtPoint(s, Vector3.zero, 0.3f);
    }
    win w = ((GameObject)GameObject.Instantiate (Resources.Load ("ok"), Vector3.zero, Quaternion.identity)).GetComponent<win> ();
    w.SetWin(loc.get("senk"), loc.get("senkfull"), true);
    }
}
