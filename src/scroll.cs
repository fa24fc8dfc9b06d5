using UnityEngine;

/// <summary>
/// A vertical list: its children stand one under another, step apart, and a drag scrolls them.
/// OnEnable lays them out again, so a caller runs it after adding children.
/// </summary>
public class scroll : MonoBehaviour {

	public float step = 1;
	float offset;
	float max;
	Vector3 home;
	bool isHome;
	Vector3 oldmp;
	bool drag;

	public void OnEnable ()
	{
		if (!isHome) {
			home = transform.localPosition;
			isHome = true;
		}
		int i = 0;
		foreach (Transform c in transform) {
			c.localPosition = new Vector3 (0, -i * step, 0);
			i++;
		}
		max = Mathf.Max (0, (i - 1) * step);
		Move (0);
	}

	void Move (float dy)
	{
		offset = Mathf.Clamp (offset + dy, 0, max);
		transform.localPosition = home + new Vector3 (0, offset, 0);
	}

	void Update ()
	{
		Vector3 mp = Camera.main.ScreenToWorldPoint (Input.mousePosition);
		if (Input.GetMouseButtonDown (0) && !mt.cliclLock) {
			drag = true;
			oldmp = mp;
		}
		if (drag && Input.GetMouseButton (0)) {
			Move (mp.y - oldmp.y);
			oldmp = mp;
		}
		if (Input.GetMouseButtonUp (0))
			drag = false;
	}
}
