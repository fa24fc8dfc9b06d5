/*
 * On a left click, casts a ray from the cursor; if it hits this object's own collider, it calls
 * each ads force-show method whose flag is set, so several can fire on one click.
 */
using UnityEngine;
using UnityEngine.UI;

public class adTest : MonoBehaviour
{
	public bool isCB;
	public bool isAdmob;
	public bool isUnity;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{

		if (Input.GetMouseButtonDown (0)) {
			RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector3.forward);
			if (hit.collider != null && hit.collider.gameObject == gameObject) {
				if (isCB) {
					ads.ShowAdForce ();
				}
				if (isAdmob) {
					ads.ShowAdForceAdMob ();
				}
				if (isUnity) {
					ads.ShowAdForceUnity ();
				}
			}
		}


	}
}
