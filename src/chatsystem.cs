using UnityEngine;
using UnityEngine.UI;
using System.Text;

/// <summary>
/// In-game chat with the opponent: a tap on a phrase button sends its number ("chat" macro), the
/// send button sends the typed text packed as streaming packs packets ("chatIn" macro), the toggle
/// turns typed messages from the opponent on or off, the like button gives the opponent a like on
/// the server. Received messages show for a few seconds.
/// </summary>
public class chatsystem : MonoBehaviour {

	public bool isOn = true;
	public string[] phrases;
	public GameObject[] phraseButtons;
	public InputField input;
	public GameObject sendButton;
	public GameObject toggleButton;
	public GameObject likeButton;
	public GameObject panel;
	public TextMesh message;
	public TextMesh likes;
	public float showTime = 3;

	void Update () {
		likes.text = mt.user2.likes.ToString();
		if (!Input.GetMouseButtonDown(0) || mt.cliclLock) return;
		foreach (RaycastHit2D hit in Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward)) {
			if (hit.collider == null) continue;
			GameObject g = hit.collider.gameObject;
			for (int i = 0; i < phraseButtons.Length; i++)
				if (g == phraseButtons[i]) streaming.AddActionMacro("chat:" + i + ":");
			if (g == sendButton && input.text != string.Empty) {
				byte[] packed = CLZF2.Compress(Encoding.UTF8.GetBytes(input.text));
				streaming.AddActionMacro("chatIn:" + streaming.ConvertByteDataToString(packed) + ":");
				input.text = string.Empty;
			}
			if (g == toggleButton) isOn = !isOn;
			if (g == likeButton) { fox.AddLikeToUser(mt.user2.id); mt.user2.likes++; }
		}
	}

	public void ShowMessage (int num) {
		if (num >= 0 && num < phrases.Length) ShowMessage(phrases[num]);
	}

	public void ShowMessage (string text) {
		message.text = text;
		panel.SetActive(true);
		CancelInvoke("Hide");
		Invoke("Hide", showTime);
	}

	void Hide () {
		panel.SetActive(false);
	}
}
