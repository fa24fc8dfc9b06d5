/*
 * Drives one store button on Android. On start it fills the label with the store's localized price
 * for its SKU, and shows a bought label for one-time products already owned. A quick tap on the
 * button plays an optional sound and the push animation, then starts a purchase or a consume
 * through Billing_Manager. If billing is not ready, the tap plays the error animation instead.
 */
using UnityEngine;

public class inapp_pattern : MonoBehaviour {
	
	public string id;

	public Billing_Manager.SKU sku;
	public iosBilling.SKU skuIOS;
	public GameObject button;
	public TextMesh button_text;
	private float timeTap;
	public bool isConsume;
	public bool isOneTime;
	public AudioClip sound;

	void Start () {
		if (Billing_Manager.isSuccess) {
			// The price is looked up only once the inventory holds products; otherwise the label
			// keeps its scene text.
			if(SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.Products.Count > 0)
				button_text.text = SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.GetProductDetails (sku.ToString()).LocalizedPrice + " " + SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.GetProductDetails (sku.ToString()).PriceCurrencyCode;

		
			if (isOneTime) {
				if (SA_Singleton<AndroidInAppPurchaseManager>.Instance.Inventory.IsProductPurchased(sku.ToString())) {
					button_text.text = "Куплено";
				}
			}
		}
	}

	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			// A tap counts only when it is released within 0.15 seconds of the press, so drags and
			// long holds do nothing.
			timeTap = Time.time + 0.15f;
		}
		if (Input.GetMouseButtonUp (0) && !mt.cliclLock && Time.time < timeTap) {
			// The ray is cast along the z axis from the touch point, so it finds the 2D collider
			// under the finger.
			RaycastHit2D hit = Physics2D.Raycast((Vector2)Camera.main.ScreenToWorldPoint (Input.mousePosition),Vector3.forward);
			if (hit.collider != null) {
				if (hit.collider.gameObject == button) {
					if (Billing_Manager.isSuccess) {
						if(sound != null)
							AudioSource.PlayClipAtPoint(sound, Vector3.zero,0.3f );
						button.GetComponent<Animator>().SetTrigger("push");
						// isConsume picks the consume path for this SKU instead of a plain
						// purchase.
						if (!isConsume) {
								Billing_Manager.Purchase (sku);
						} else {
								Billing_Manager.ConsumePurchase (sku);
						}
					} else {
						button.GetComponent<Animator>().SetTrigger("error");
					}
				}
			}
		}
	}
}
