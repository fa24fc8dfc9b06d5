// Stand-in for Stan's Assets Android Native plugin: Google Play sign-in, dialogs, messages, unpaid inventory, scores.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;

	public static T instance {
		get {
			if (_instance == null) {
				_instance = new GameObject (typeof(T).Name).AddComponent<T> ();
				DontDestroyOnLoad (_instance.gameObject);
			}
			return _instance;
		}
	}

	public static T Instance { get { return instance; } }
}

public class GooglePlayConnectionResult
{
	public enum State { SUCCESS }

	public State code;
}

// Signs in when a listener is set; each new listener hears the result on the next frame.
public class GooglePlayConnection : SA_Singleton<GooglePlayConnection>
{
	static readonly List<Action<GooglePlayConnectionResult>> waiting = new List<Action<GooglePlayConnectionResult>> ();

	public static event Action<GooglePlayConnectionResult> ActionConnectionResultReceived {
		add { waiting.Add (value); GooglePlayConnection c = Instance; }
		remove { waiting.Remove (value); }
	}

	void Update ()
	{
		Action<GooglePlayConnectionResult>[] now = waiting.ToArray ();
		waiting.Clear ();
		foreach (Action<GooglePlayConnectionResult> a in now)
			a (new GooglePlayConnectionResult { code = GooglePlayConnectionResult.State.SUCCESS });
	}
}

// Shows its title and message in the log; answers on the next frame with NextAnswer: NO unless a test sets it.
public class AndroidDialog : MonoBehaviour
{
	public static AndroidDialogResult NextAnswer = AndroidDialogResult.NO;

	public event Action<AndroidDialogResult> ActionComplete;

	public static AndroidDialog Create (string title, string message, string yes, string no)
	{
		Debug.Log ("AndroidDialog " + title + ": " + message);
		AndroidDialog d = new GameObject ("AndroidDialog").AddComponent<AndroidDialog> ();
		DontDestroyOnLoad (d.gameObject);
		return d;
	}

	void Update ()
	{
		if (ActionComplete != null) ActionComplete (NextAnswer);
		Destroy (gameObject);
	}
}

public class AndroidMessage
{
	public static AndroidMessage Create (string title, string message)
	{
		return new AndroidMessage ();
	}
}

public class GoogleProductTemplate
{
	public string SKU, LocalizedPrice, PriceCurrencyCode;
}

public class AndroidInventory
{
	public readonly List<GoogleProductTemplate> Products = new List<GoogleProductTemplate> ();
	readonly HashSet<string> purchased = new HashSet<string> ();

	public GoogleProductTemplate GetProductDetails (string sku) { return Products.Find (p => p.SKU == sku); }

	public bool IsProductPurchased (string sku) { return purchased.Contains (sku); }

	// Test-only: the product is paid and owned.
	public void SetPaid (string sku) { purchased.Add (sku); }
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	public readonly AndroidInventory Inventory = new AndroidInventory ();
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public void SubmitScoreById (string leaderboardId, long score) { }
}

public enum GP_RTM_RoomStatus
{
	ROOM_VARIANT_DEFAULT,
	ROOM_STATUS_INVITING,
	ROOM_STATUS_AUTO_MATCHING,
	ROOM_STATUS_CONNECTING,
	ROOM_STATUS_ACTIVE,
	ROOM_STATUS_REFUSE
}

public class GP_RTM_Room
{
	public GP_RTM_RoomStatus status;
}
