using UnityEngine;

/// <summary>
/// The slot-machine that plays when the seven-day reward is taken.
/// </summary>
public class slotMachine : MonoBehaviour {

	public Animator anim;

	public void Show ()
	{
		anim.SetTrigger ("show");
	}
}
