/*
 * Modal yes/no popup. Start sets mt.cliclLock and scales the window to the camera, and SetWin
 * fills the texts. A press on bYes or bNo plays the out animation and, after 0.25 s, invokes
 * OnResult, plus OnValue in input mode. Awake puts res into OnResult first, so callers add
 * handlers with +=, and res unlocks clicks and destroys the window 0.1 s later.
 */
using UnityEngine;

public class win : MonoBehaviour
{
	public TextMesh tYes;
	public TextMesh tNo;
	public TextMesh tTitle;
	public TextMesh tText;
	public GameObject bYes;
	public GameObject bNo;
	public System.Action<string> OnValue;
	public AudioClip click;
	Camera cam;
	public bool isPush;
	public System.Action<eresult> OnResult;
	public bool noScale;
	public bool isInput;
	public UnityEngine.UI.InputField TE;



	public enum eresult
	{
		none,
		ok,
		no
	}
	void Awake ()
	{
		OnResult = res;
		if (isInput) {
			OnValue = resValue;
		}
	}
	// Use this for initialization
	void Start ()
	{
		mt.cliclLock = true;	
		if (!noScale) {
			float s = Camera.main.orthographicSize;
			// Scale grows with the camera's orthographic size; for example, size 5.98 gives scale
			// 2.
			float scale = s / 2.99f;
			transform.localScale = new Vector3 (scale, scale, scale);
		}

	}

	public void resValue (string value)
	{
				
	}

	public void res (eresult result)
	{
		mt.cliclLock = false;
		Destroy (gameObject, 0.1f);
	}

	/// <summary>
	/// Calls res directly rather than OnResult, so added handlers are not told.
	/// </summary>
	public void CloseWindow ()
	{
		res (eresult.none);
	}

	public void SetWin (string title, string text)
	{
		tText.text = text.Replace ("\\n", "\n");
		tTitle.text = title;
		tYes.text = loc.get ("yes");
		tNo.text = loc.get ("no");
	}

	public void SetWinInput (string title, string text, string valueString)
	{
		tText.text = text.Replace ("\\n", "\n");
		tTitle.text = title;
		tYes.text = "Ok";
		tNo.text = loc.get ("cancel");
		if (isInput) {
			TE.text = valueString;
		}


	}


	public void SetWin (string title, string text, bool isOK)
	{
		tText.text = text.Replace ("\\n", "\n");
		tTitle.text = title;
		tYes.text = loc.get ("ok");

	}

	/// <summary>
	/// The null checks allow a prefab that has only one of the button labels.
	/// </summary>
	public void SetWin (string title, string text, string yes, string no)
	{
		tText.text = text.Replace ("\\n", "\n");
		tTitle.text = title;
		if (tYes != null) {
			tYes.text = yes;
		}
		if (tNo != null) {
			tNo.text = no;
		}
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetMouseButtonDown (0)) {
			cam = Camera.main;
			RaycastHit2D[] hits = Physics2D.RaycastAll (cam.ScreenToWorldPoint (Input.mousePosition), Vector3.forward);
			foreach (RaycastHit2D hit in hits) {
				// isPush lets only the first button hit answer, on this click and on later ones.
				if (hit.collider != null && !isPush) {
					if (hit.collider.gameObject == bYes) {
						if (click != null)
							AudioSource.PlayClipAtPoint (click, Vector3.zero, 0.3f);
						isPush = true;
						bYes.GetComponent<Animator> ().SetTrigger ("push");
						GetComponent<Animator> ().SetTrigger ("out");
						Invoke ("yes", 0.25f);
					}
					if (hit.collider.gameObject == bNo) {
						if (click != null)
							AudioSource.PlayClipAtPoint (click, Vector3.zero, 0.3f);
						isPush = true;
						bNo.GetComponent<Animator> ().SetTrigger ("push");
						GetComponent<Animator> ().SetTrigger ("out");
						Invoke ("no", 0.25f);
					}
				}
			}
		}


	}



	/// <summary>
	/// OnValue runs before OnResult, so the typed value arrives before the close handlers run.
	/// </summary>
	void yes()
	{
		if (isInput) {
			OnValue.Invoke (TE.text);
		}

		OnResult.Invoke (eresult.ok);

	}
	void no()
	{
		OnResult.Invoke (eresult.no);
	}
}
