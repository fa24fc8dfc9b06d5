using UnityEngine;

/// <summary>
/// The search panel of the champ mode: connection state, the connected mark and the opponent once
/// set; isLoser keeps the waiting note off.
/// </summary>
public class match : MonoBehaviour {

	public TextMesh state;
	public GameObject connected;
	public bool isLoser;

	// main.Start opens this panel in champ mode but starts no search itself.
	void Start () {
		state.text = loc.get("find");
		if (!mt.noFind) streaming.FindMatch();
	}

	public void ResetState () {
		CancelInvoke("Hide");
		state.text = string.Empty;
		connected.SetActive(false);
	}

	public void SetConnState (string text) {
		state.text = text;
	}

	public void SetConnected () {
		connected.SetActive(true);
	}

	public void SetUser () {
		state.text = mt.user2.name;
		CancelInvoke("Hide");
		Invoke("Hide", 2);
	}

	void Hide () {
		gameObject.SetActive(false);
	}
}
