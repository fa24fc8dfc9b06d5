using UnityEngine;

/// <summary>
/// The stake panel of blitzBids and worlchampBids. Each side taps a stake (values[pos], sent as
/// "bidPosition") and closes its choice (sent as "bidState:close"). Once both are closed the
/// smaller stake is charged - coins in blitzBids, championship score in worlchampBids - and play
/// starts with the side that won the toss.
/// A stake above what the side holds (coins, championship score) is refused with the "error" trigger.
/// </summary>
public class bids : MonoBehaviour {

	public SpriteRenderer photo1;
	public SpriteRenderer photo2;
	public TextMesh level1;
	public TextMesh level2;
	public int[] values;
	public GameObject[] options;
	public Transform mark1;
	public Transform mark2;
	public GameObject closeButton;
	int pos1;
	int pos2;
	bool close1;
	bool close2;

	void OnEnable () {
		SetBidPlayer(1, pos1);
		SetBidPlayer(2, pos2);
	}

	void Update () {
		if (close1 || !Input.GetMouseButtonDown(0) || mt.cliclLock) return;
		foreach (RaycastHit2D hit in Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward)) {
			if (hit.collider == null) continue;
			for (int i = 0; i < options.Length; i++) {
				if (hit.collider.gameObject == options[i]) {
					if (values[i] > (mt.mode == gameModes.emodes.blitzBids ? mt.money : mt.score)) {
						options[i].GetComponent<Animator>().SetTrigger("error");
						continue;
					}
					SetBidPlayer(1, i);
					streaming.AddActionMacro("bidPosition:" + i + ":");
				}
			}
			if (hit.collider.gameObject == closeButton) {
				close1 = true;
				closeButton.SetActive(false);
				streaming.AddActionMacro("bidState:close:");
				Check();
			}
		}
	}

	public void SetBidPlayer (int player, int pos) {
		if (pos < 0 || pos >= options.Length) return;
		if (player == 1) {
			pos1 = pos;
			mark1.position = options[pos].transform.position;
		} else {
			pos2 = pos;
			mark2.position = options[pos].transform.position;
		}
	}

	public void ClosePlayer2Bid () {
		close2 = true;
		Check();
	}

	/// <summary>
	/// The opponent left while bidding: the end panel tells so.
	/// </summary>
	public void NoBids () {
		gameObject.SetActive(false);
		mt.mscript.endgame = true;
		mt.mscript.EndLevel.gameObject.SetActive(true);
		mt.mscript.EndLevel.UserLeft();
	}

	void Check () {
		if (!close1 || !close2) return;
		int stake = Mathf.Min(values[pos1], values[pos2]);
		if (mt.mode == gameModes.emodes.blitzBids) {
			mt.bid = stake;
			mt.RemoveMoney(stake);
		} else {
			mt.bidScore = stake;
			fox.SetScoreChamp(stake, false, true);
		}
		mt.mscript.moneyScoreText.text = stake.ToString("# ### ###").Trim();
		mt.player = mt.isFirst ? mt.eplayer.player1 : mt.eplayer.player2;
		mt.mscript.setAnimUserState(mt.player);
		mt.mscript.startgame = true;
		gameObject.SetActive(false);
	}
}
