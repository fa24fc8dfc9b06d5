/*
 * Drives one tutorial shot scene, starting with a hint animation for the lesson type and
 * registering itself in mt.tutr. A kick without the type's shot flag, or all three watched bodies
 * resting after moving, leads through FailSet to a foul animation, a fade and a reload. A goal
 * leads to a fade and the next scene, or to an ad and buttons on the last lesson. The finish and
 * fail flags keep the two outcomes apart.
 */
using UnityEngine;

public class tutorial : MonoBehaviour
{
	public GameObject mball;
	public GameObject obj1;
	public GameObject obj2;
	public Animator anim;
	public Animator anim2;
	public Animator vorota;
	public eType type;
	public bool finish;
	public AudioClip clip;
	/// <summary>
	/// The lesson kind picks the hint animation trigger and which of isNormal, isBack, isSlice or
	/// isMega Kick requires.
	/// </summary>
	public enum eType
	{
		one,
		board,
		mega,
		slice
	}

	public bool kick;
	public Animator animGoal;
	public Animator animFoul;
	public Animator fade;
	public string nameNextScene;
	public Rigidbody2D[] rigs;
	bool fail;
	bool findVel;
	public bool isSlice;
	public bool isNormal;
	public bool isBack;
	public bool isMega;
	public bool isEndTutiorial;
	/// <summary>
	/// Counts once and only if no fail is pending. OnFade then runs after 3 s, and it loads on 1 s
	/// later.
	/// </summary>
	public void GOAL ()
	{
		if (!finish && !fail) {
			vorota.SetTrigger ("on");
			AudioSource.PlayClipAtPoint (clip, Vector3.zero, 0.5f);
			animGoal.SetTrigger ("on");
			finish = true;
			Invoke ("OnFade", 3f);
		}
	}

	// Use this for initialization
	void Start ()
	{
		PlayerPrefs.SetInt("tutorial",1);

		mt.player = mt.eplayer.player1;
		mt.tutr = gameObject.GetComponent<tutorial> ();
		if (type == eType.one) {
			OneShoot ();
		}
		if (type == eType.board) {
			BoardShoot ();
		}
		if (type == eType.slice) {
			SliceShoot ();
		}
		if (type == eType.mega) {
			MegaShoot ();
		}

		// The start event is sent once, guarded by a stored flag that later scenes find already
		// set.
		if (Prefs.GetBool ("StartTrackTutorial") == false) {
			Prefs.SetBool ("StartTrackTutorial", true);
			gstat_manager.SetStartTutorial ();
		}

	}

	public void Kick ()
	{
		kick = true;
		anim.gameObject.SetActive (false);
		anim2.gameObject.SetActive (false);
		CancelInvoke ("show");
		CancelInvoke ("Show2");


		// Each lesson fails unless its own flag is already set at kick time. For example, a board
		// lesson with isBack false calls FailSet.
		if (type == eType.one && !isNormal) {
			FailSet ();
		}
		if (type == eType.board && !isBack) {
			FailSet ();
		}
		if (type == eType.slice && !isSlice) {
			FailSet ();
		}
		if (type == eType.mega && !isMega) {
			FailSet ();
		}
	}

	public void OnFade ()
	{
		
		fade.SetTrigger ("out");
		Invoke ("NextTutorial", 1f);
	}

	/// <summary>
	/// The mt fields are static and outlive a scene load, so they are reset before moving on.
	/// </summary>
	public void NextTutorial ()
	{
		mt.player = mt.eplayer.player1;
		mt.kick = false;
		mt.findVel = false;
		// The last lesson stays in this scene and shows an ad and the end buttons instead of
		// loading.
		if (isEndTutiorial == true) {

			ads.ShowAd ();
			buttons.SetActive (true);
			gstat_manager.SetEndTutorial (5);
		} else {
			Application.LoadLevel (nameNextScene);
		}
	}

	public void Fail ()
	{
		fade.SetTrigger ("out");
		Invoke ("ResetTut", 1f);
	}

	/// <summary>
	/// Reloads the current scene so the lesson restarts, with the static mt state reset first.
	/// </summary>
	public void ResetTut ()
	{
		mt.player = mt.eplayer.player1;
		mt.kick = false;
		mt.findVel = false;
		Application.LoadLevel (Application.loadedLevel);
	}




	public void OneShoot ()
	{
		anim.gameObject.SetActive (true);
		anim2.gameObject.SetActive (false);
		anim.gameObject.transform.position = obj1.transform.position;
		anim.gameObject.transform.localRotation = GetToBallRotation (anim.gameObject.transform.position);
		anim.SetTrigger ("oneshoot");
	}

	public void BoardShoot ()
	{
		anim.gameObject.SetActive (true);
		anim2.gameObject.SetActive (false);
		anim.gameObject.transform.position = obj1.transform.position;
		anim.gameObject.transform.localRotation = GetToBallRotation (anim.gameObject.transform.position);
		anim.SetTrigger ("boardshoot");
	}

	/// <summary>
	/// Two hints are used: the second is placed at obj2 now but only shown 1 s later by Show2.
	/// </summary>
	public void SliceShoot ()
	{
		anim.gameObject.SetActive (true);
		anim2.gameObject.SetActive (false);
		anim.gameObject.transform.position = obj1.transform.position;
		anim.gameObject.transform.localRotation = GetToBallRotation (anim.gameObject.transform.position);


		anim2.gameObject.transform.position = obj2.transform.position;
		anim2.gameObject.transform.localRotation = GetToBallRotation (anim2.gameObject.transform.position);
		Invoke ("Show2", 1f);
		anim.SetTrigger ("double");
	}

	public void MegaShoot ()
	{
		anim.gameObject.SetActive (true);
		anim2.gameObject.SetActive (false);
		anim.gameObject.transform.position = obj1.transform.position;
		anim.gameObject.transform.localRotation = GetToBallRotation (anim.gameObject.transform.position);
		anim.SetTrigger ("mega");
	}

	public void Show2 ()
	{
		anim2.gameObject.SetActive (true);
		anim2.SetTrigger ("double");
	}





	public Quaternion GetToBallRotation (Vector2 pos)
	{
		Quaternion rot = Quaternion.identity;
		rot = Quaternion.Euler (new Vector3 (0f, 0f, mt.Angle2 (pos, mball.transform.position, 1) + 180));
		return rot;
	}

	/// <summary>
	/// Replays the hint. It is scheduled 2 s after a release with no kick, and cancelled by the
	/// next press or by Kick.
	/// </summary>
	void show ()
	{
		if (type == eType.one) {
			OneShoot ();
		}
		if (type == eType.board) {
			BoardShoot ();
		}
		if (type == eType.slice) {
			SliceShoot ();
		}
		if (type == eType.mega) {
			MegaShoot ();
		}
	}
	/// <summary>
	/// isMegaDist means the press began on obj1; isMegaTime means the drag is currently at least 2
	/// units from it.
	/// </summary>
	bool isMegaDist;
	bool isMegaTime;
	public GameObject timer;
	public GameObject buttons;
	public void FailSet ()
	{
		fail = true;
		animFoul.SetTrigger ("on");
		Invoke ("Fail", 2f);
	}

	void Update ()
	{
		
		int restingCount = 0;
		foreach (Rigidbody2D rig in rigs) {
			float xx = rig.velocity.x;
			float yy = rig.velocity.y;
			if (xx < 0) {
				xx *= -1;
			}
			if (yy < 0) {
				yy *= -1;
			}

			if (xx < 0.05f && yy < 0.05f) {
				restingCount++;
			}
			// findVel latches once any body moves on both axes. A body moving along only one axis
			// does not set it.
			if (xx > 0 && yy > 0) {
				findVel = true;
			}



		}
		// Needs exactly three resting bodies. For example, all three stopped after a shot moved
		// them, with no goal, is a fail.
		if (restingCount == 3  && findVel && !fail && !finish) {
			FailSet ();

		}

		if (Input.GetMouseButtonDown (0)) {
			CancelInvoke ("show");
			CancelInvoke ("Show2");
			anim.gameObject.SetActive (false);
			anim2.gameObject.SetActive (false);
			if (!kick) {
				if (type == eType.mega) {
					RaycastHit2D[] hits = Physics2D.RaycastAll (Camera.main.ScreenToWorldPoint (Input.mousePosition), Vector3.forward);

					foreach (RaycastHit2D hit in hits) {
						if (hit.collider != null && (hit.collider.gameObject == obj1)) {
							isMegaDist = true;
							timer.transform.position=obj1.transform.position+new Vector3(0,1.3f);
						}
					}
				}
			}

		}
		if (Input.GetMouseButton (0)) {
			if (!kick) {
				if (isMegaDist) {
					if (type == eType.mega) {
						// Dragging 2 or more world units from obj1 shows the timer 1.3 units above
						// it; coming back closer hides it.
						if (Vector2.Distance (obj1.transform.position, Camera.main.ScreenToWorldPoint (Input.mousePosition)) >= 2) {
							if (isMegaTime == false) {
								isMegaTime = true;
								timer.SetActive (true);
							}
							isMegaTime = true;
						} else {
							isMegaTime = false;
							timer.SetActive (false);
						}
					}
				}
			}

		}

		// Releasing clears the mega drag state, and if no kick has happened yet, the hint returns
		// after 2 s.
		if (Input.GetMouseButtonUp (0)) {
				isMegaDist = false;
				isMegaTime = false;
				if (type == eType.mega) {
					timer.SetActive(false);
				}
			if (!kick) {
				Invoke ("show", 2f);
				
			}
			

		}
	}
}
