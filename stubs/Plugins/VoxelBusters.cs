// Stand-in for VoxelBusters Cross Platform Native Plugins (billing, game services): unpaid store, scores that report success.
using System;
using System.Collections.Generic;
using System.Linq;

namespace VoxelBusters.NativePlugins
{
	public static class NPBinding
	{
		public static readonly Billing Billing = new Billing ();
		public static readonly GameServices GameServices = new GameServices ();
	}

	public enum eBillingTransactionState { PURCHASED, FAILED }

	public enum eBillingTransactionVerificationState { SUCCESS, FAILED }

	public enum eLeaderboardTimeScope { ALL_TIME }

	public class BillingProduct
	{
		public string ProductIdentifier;
		public string LocalizedPrice;
	}

	public class BillingTransaction
	{
		public string ProductIdentifier;
		public eBillingTransactionState TransactionState;
		public eBillingTransactionVerificationState VerificationState;
	}

	public class Billing
	{
		public static event Action<BillingProduct[], string> DidFinishRequestForBillingProductsEvent;
		public static event Action<BillingTransaction> DidFinishProductPurchaseEvent;
		public static event Action<BillingTransaction[], string> DidFinishRestoringPurchasesEvent;

		readonly HashSet<string> paid = new HashSet<string> (), owned = new HashSet<string> ();

		public bool IsAvailable () { return true; }

		// The project's store settings list Billing_Manager's SKUs.
		public void RequestForBillingProducts ()
		{
			// Products get only an identifier, no LocalizedPrice, unlike the plugin, which takes
			// prices from the store.
			BillingProduct[] products = Enum.GetNames (typeof(Billing_Manager.SKU)).Select (n => new BillingProduct { ProductIdentifier = n }).ToArray ();
			if (DidFinishRequestForBillingProductsEvent != null) DidFinishRequestForBillingProductsEvent (products, null);
		}

		public bool IsProductPurchased (BillingProduct product) { return owned.Contains (product.ProductIdentifier); }

		public void BuyProduct (BillingProduct product)
		{
			string id = product.ProductIdentifier;
			bool ok = paid.Remove (id);
			if (ok) owned.Add (id);
			BillingTransaction t = new BillingTransaction { ProductIdentifier = id,
				TransactionState = ok ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED,
				VerificationState = ok ? eBillingTransactionVerificationState.SUCCESS : eBillingTransactionVerificationState.FAILED };
			if (DidFinishProductPurchaseEvent != null) DidFinishProductPurchaseEvent (t);
		}

		// Test-only: the next purchase of this product is paid.
		public void SetPaid (string productId) { paid.Add (productId); }
	}

	public class Score
	{
		public delegate void ReportScoreCompletion (bool success, string error);
	}

	public class GameServices
	{
		public delegate void GameServiceViewClosed (string error);

		public void ReportScoreWithID (string id, long score, Score.ReportScoreCompletion onCompletion)
		{
			// Nothing is sent to a game service: the callback runs at once with success, unlike
			// the plugin.
			onCompletion (true, null);
		}

		public void ShowLeaderboardUIWithGlobalID (string id, eLeaderboardTimeScope timeScope, GameServiceViewClosed onCompletion)
		{
			// No leaderboard UI opens; the callback runs at once with a null error.
			onCompletion (null);
		}
	}
}
