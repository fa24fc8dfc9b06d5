/*
 * Turn ends the current turn, but only for player1 or for any player in two-player or AI mode. It
 * clears motion and kick, swaps player1 and player2, and records the end turn with the new player.
 * It also deselects and hides the arrow of every piece with a fishka, then updates the turn
 * animation.
 */
using UnityEngine;

public class timer : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	}

	public void Turn ()
	{
		if (mt.player == mt.eplayer.player1 || mt.mode == gameModes.emodes.twoplayers || mt.mode == gameModes.emodes.ai) {
			mt.motion = false;
			mt.kick = false;
			if (mt.player != mt.eplayer.none) {
				if (mt.player == mt.eplayer.player1)
					mt.player = mt.eplayer.player2;
				else if (mt.player == mt.eplayer.player2)
					mt.player = mt.eplayer.player1;
				streaming.AddActionEndTurn (mt.player);
			}
			foreach (id_stream piece in mt.mscript.gos) {
				if (piece.GetComponent<fishka> () != null) {
					piece.GetComponent<fishka> ().arrow.SetActive (false);
					piece.GetComponent<fishka> ().selected = false;
				}
			}
			mt.mscript.setAnimUserState (mt.player);
		}
	}

	// Update is called once per frame
	void Update ()
	{
	}
}
