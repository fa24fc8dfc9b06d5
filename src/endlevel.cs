using UnityEngine;

/// <summary>
/// The end-of-match panel: win or loss, the score, a note when the opponent left, the rematch and
/// menu buttons. A rematch needs both sides (main.Revans counts two): online the tap sends the
/// "revans" macro and Revans() is the note that the opponent asked; offline the tap gives both.
/// </summary>
public class endlevel : MonoBehaviour {

	public SpriteRenderer userIco1;
	public SpriteRenderer userIco2;
	public GameObject winner;
	public GameObject loser;
	public GameObject userLeft;
	public GameObject revansAsk;
	public GameObject revansButton;
	public GameObject menuButton;
	public TextMesh score;
	bool asked;
	bool left;

	void OnEnable () {
		if (mt.user1.ico != null) userIco1.sprite = mt.user1.ico;
		if (mt.user2.ico != null) userIco2.sprite = mt.user2.ico;
		score.text = mt.scoreP1 + ":" + mt.scoreP2;
		// champ and worlchamp leave the room at the end, and a bot standing in online cannot answer.
		bool offline = mt.fmode == gameModes.emodes.ai || mt.fmode == gameModes.emodes.twoplayers;
		revansButton.SetActive(!left && (offline || mt.user2.id != "bot")
			&& mt.fmode != gameModes.emodes.champ && mt.fmode != gameModes.emodes.worlchamp);
	}

	void OnDisable () {
		asked = false;
		revansAsk.SetActive(false);
	}

	void Update () {
		if (!Input.GetMouseButtonDown(0) || mt.cliclLock) return;
		foreach (RaycastHit2D hit in Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward)) {
			if (hit.collider == null) continue;
			if (hit.collider.gameObject == revansButton && !asked) {
				asked = true;
				revansButton.SetActive(false);
				if (mt.mode == gameModes.emodes.ai || mt.mode == gameModes.emodes.twoplayers) {
					mt.mscript.Revans();
					mt.mscript.GetComponent<AI>().enabled = mt.mode == gameModes.emodes.ai;
				} else {
					streaming.AddActionMacro("revans:1:");
				}
				mt.mscript.Revans();
				return;
			}
			if (hit.collider.gameObject == menuButton) {
				fox.LeftRoom();
				Application.LoadLevel("main_menu");
			}
		}
	}

	public void SetWinner () {
		winner.SetActive(true);
		loser.SetActive(false);
		score.text = mt.scoreP1 + ":" + mt.scoreP2;
		if (mt.fmode == gameModes.emodes.worlchamp || mt.fmode == gameModes.emodes.worlchampBids)
			fox.SetScoreChamp(mt.bidScore + mt.bidScore, true, false);
	}

	public void SetLoser () {
		winner.SetActive(false);
		loser.SetActive(true);
		score.text = mt.scoreP1 + ":" + mt.scoreP2;
	}

	public void UserLeft () {
		left = true;
		userLeft.SetActive(true);
		revansButton.SetActive(false);
	}

	/// <summary>
	/// The opponent asked for a rematch (the "revans" macro, after main.Revans counted it).
	/// </summary>
	public void Revans () {
		if (mt.mscript.revans > 0) revansAsk.SetActive(true);
	}
}
