using UnityEngine;

/// <summary>
/// The "more games" panel (valratia). isConnection turns false once a promo download fails.
/// </summary>
public static class caltaza {

	public static bool isConnection = true;

	/// <summary>
	/// Moves the panel off screen, where valratia keeps it when it is not shown.
	/// </summary>
	public static void Hide ()
	{
		valratia v = Object.FindObjectOfType<valratia> ();
		if (v != null)
			v.transform.position = new Vector3 (1000.0f, 1000.0f, 0.0f);
	}
}
