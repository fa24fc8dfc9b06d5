// Stand-in for Stan's Assets iOS Native plugin: StoreKit with an unpaid store, recorded pop-ups.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class ISN_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T Instance {
		get {
			if (_instance == null) {
				_instance = new GameObject (typeof(T).Name).AddComponent<T> ();
				DontDestroyOnLoad (_instance.gameObject);
			}
			return _instance;
		}
	}
}

public class ISN_Error
{
	public int Code;
	public string Description;
}

public class ISN_Result
{
	public bool IsSucceeded;
	public ISN_Error Error;
}

public enum InAppPurchaseState { Purchased, Restored, Deferred, Failed }

public class IOSStoreKitResult : ISN_Result
{
	public string ProductIdentifier;
	public InAppPurchaseState State;
}

public class IOSProductTemplate
{
}

public class IOSInAppPurchaseManager : ISN_Singleton<IOSInAppPurchaseManager>
{
	public static event Action<ISN_Result> OnStoreKitInitComplete;
	public static event Action<IOSStoreKitResult> OnTransactionComplete;

	public readonly List<IOSProductTemplate> Products = new List<IOSProductTemplate> ();
	readonly List<string> ids = new List<string> ();
	readonly HashSet<string> paid = new HashSet<string> ();

	public void AddProductId (string id) { ids.Add (id); }

	public void LoadStore ()
	{
		Products.Clear ();
		// Each template stays empty, with no identifier or price, unlike iOS Native, whose
		// LoadStore fills products from the App Store.
		foreach (string id in ids) Products.Add (new IOSProductTemplate ());
		if (OnStoreKitInitComplete != null) OnStoreKitInitComplete (new ISN_Result { IsSucceeded = true });
	}

	public void BuyProduct (string id)
	{
		IOSStoreKitResult r = new IOSStoreKitResult { ProductIdentifier = id };
		r.IsSucceeded = paid.Remove (id);
		r.State = r.IsSucceeded ? InAppPurchaseState.Purchased : InAppPurchaseState.Failed;
		if (!r.IsSucceeded) r.Error = new ISN_Error { Code = 2, Description = "Payment not made" };
		if (OnTransactionComplete != null) OnTransactionComplete (r);
	}

	// Test-only: the next purchase of this product is paid.
	public void SetPaid (string id) { paid.Add (id); }

	// The store goes with the app: its listeners too.
	void OnDestroy () { OnStoreKitInitComplete = null; OnTransactionComplete = null; }
}

public static class IOSNativePopUpManager
{
	public static readonly List<string> Shown = new List<string> ();

	/// <summary>
	/// No alert appears: the text is only appended to Shown, unlike iOS Native, which opens a
	/// native iOS alert.
	/// </summary>
	public static void showMessage (string title, string message) { Shown.Add (title + "\n" + message); }
}
