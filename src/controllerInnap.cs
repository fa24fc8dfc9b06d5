/*
 * Deactivates its own game object at start when mt.innapEnable is false.
 */
using UnityEngine;

public class controllerInnap : MonoBehaviour {
	
	void Start () {
		
		if (!mt.innapEnable) {
			gameObject.SetActive (false);
		}
	}

	void Update () {

	}
}
