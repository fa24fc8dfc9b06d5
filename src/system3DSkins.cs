/*
 * Chooses a sprite frame from the parent's z rotation, but only while the parent's Rigidbody2D
 * spins faster than 50 degrees per second in either direction. Start loads the frames from
 * Resources under name and shows the first one.
 */
using UnityEngine;
[ExecuteInEditMode]
public class system3DSkins : MonoBehaviour
{
	public string name;
	public Sprite[] sps;
	public SpriteRenderer sp;
	private float a;
	private Rigidbody2D rig;
	private int frame;
	public float grad;

	// Use this for initialization
	private void Start ()
	{
		sps = Resources.LoadAll<Sprite> (name);
		sp = GetComponent<SpriteRenderer> ();
		rig = transform.parent.GetComponent<Rigidbody2D> ();
		frame = 1;
		sp.sprite = sps [0];
	}
	// Update is called once per frame
	private void Update ()
	{
		float spin = rig.angularVelocity;
		if (spin > 50 || spin < -50) {
			// The 0–360 angle splits into three 120-degree sectors that each reuse the frame list.
			// For example, with grad 10, 12 frames and z 130: sector 1 gives 13 − 12 = 1, and
			// minus one gives frame 0.
			int sector = (int)(transform.parent.transform.rotation.eulerAngles.z / 120);
			int angle = Mathf.CeilToInt (transform.parent.transform.rotation.eulerAngles.z);
			if (sector == 0) {
				frame = (int)(angle / grad);
			}
			if (sector == 1) {
				frame = (int)(angle / grad) - sps.Length;
			}
			if (sector == 2) {
				frame = (int)(angle / grad) - sps.Length * 2;
			}
			frame--;
			if (frame < 0) {
				frame = sps.Length - 1;
			}
			if (frame > sps.Length - 1) {
				frame = 0;
			}
			sp.sprite = sps [frame];
		}
	}
}
