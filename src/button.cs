using UnityEngine;

/// <summary>
/// A tap on it loads scene. Disabling the component (editor_lock) locks it.
/// </summary>
public class button : MonoBehaviour {

	public string scene;

	void Update ()
	{
		if (Input.GetMouseButtonDown (0) && !mt.cliclLock) {
			RaycastHit2D hit = Physics2D.Raycast (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector3.forward);
			if (hit.collider != null && hit.collider.gameObject == gameObject)
				Application.LoadLevel (scene);
		}
	}
}
