/*
 * Shows the player's coins, hints and gems from the shared mt values and opens store scenes when
 * their buttons are tapped. Each text is reformatted only when its value differs from the cached
 * old value. Hints of 10000 or more show as "unlim". A tap raycasts at the clicked world point,
 * triggers the button's push animation, and loads the matching store scene 0.25 seconds later.
 */
using UnityEngine;

public class InnapPanel : MonoBehaviour
{
	public	TextMesh coins;
	public	TextMesh hints;
	public	TextMesh gems;

	int	oldCoins;
	int	oldHints;
	int	oldGems;

	public	GameObject btnCoins;
	public	GameObject btnHints;
	public	GameObject btnGems;

	public	string	storeMoney;
	public	string	storeHints;
	public	string	storeGems;

	void	Start () {
		// The spaces in the pattern group digits, so 1234567 shows as "1 234 567"; Trim removes
		// any leading spaces left before small numbers.
		coins.text = mt.money.ToString ("# ### ##0").Trim ();
		hints.text = mt.numHints.ToString ("# ### ##0").Trim ();
		gems.text = mt.gems.ToString ("# ### ##0").Trim ();
		if (mt.numHints >= 10000) {
			hints.text = "unlim";
		}
	}

	// Update is called once per frame
	void	Update () {
		if (oldCoins != mt.money) {
			coins.text = mt.money.ToString ("# ### ##0").Trim ();
			oldCoins = mt.money;
		}
		if (oldHints != mt.numHints) {
			hints.text = mt.numHints.ToString ("# ### ##0").Trim ();
			if (mt.numHints >= 10000) {
				hints.text = "unlim";
			}
			oldHints = mt.numHints;
		}
		if (oldGems != mt.gems) {
			gems.text = mt.gems.ToString ("# ### ##0").Trim ();
			oldGems = mt.gems;
		}
		// No tap is handled while mt.cliclLock is set.
		if (Input.GetMouseButtonDown (0) && !mt.cliclLock) {
			RaycastHit2D hit = Physics2D.Raycast ((Vector2)Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector3.forward);
			if (hit.collider != null) {
				if (hit.collider.gameObject == btnCoins) {
					btnCoins.GetComponent<Animator>().SetTrigger("push");
					Invoke("OpenMoneyStore", 0.25f);
				}
				if (hit.collider.gameObject == btnHints){
					btnHints.GetComponent<Animator> ().SetTrigger("push");
					Invoke("OpenHintsStore", 0.25f);
				}
				if (hit.collider.gameObject == btnGems){
					btnGems.GetComponent<Animator> ().SetTrigger("push");
					Invoke("OpenGemsStore", 0.25f);
				}
			}
		}
	}

	void	OpenMoneyStore () {
		Application.LoadLevel (storeMoney);
	}

	void	OpenHintsStore () {
		Application.LoadLevel (storeHints);
	}

	void	OpenGemsStore () {
		Application.LoadLevel (storeGems);
	}
}
