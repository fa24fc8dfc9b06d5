using UnityEngine;

/// <summary>
/// The search panel of the online modes: streaming writes the search state into state; once an
/// opponent is set it shows the name and closes. Dismiss tells streaming to stop its waiting notes.
/// </summary>
public class lobby : MonoBehaviour {

	public TextMesh state;
	public bool Dismiss;

	public void SetUser () {
		state.text = mt.user2.name;
		Dismiss = true;
		CancelInvoke("Hide");
		Invoke("Hide", 2);
	}

	void Hide () {
		gameObject.SetActive(false);
	}
}
