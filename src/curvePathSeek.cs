using UnityEngine;

/// <summary>
/// Flies a caught star along a curve to its slot on the star bar, then counts it there.
/// </summary>
public class curvePathSeek : MonoBehaviour {

	public float duration = 0.8f;
	Vector3 from;
	Vector3 bend;
	Vector3 to;
	float startTime;
	bool arrived;

	// Called by ball.cs right after AddComponent and by the frame loop before the first Update.
	public void Start () {
		startTime = Time.time;
	}

	public void SetPoints (Vector3 from, Vector3 to) {
		this.from = from;
		this.to = to;
		bend = new Vector3(from.x, to.y, from.z);
		transform.position = from;
	}

	void Update () {
		if (arrived) return;
		float t = Mathf.Clamp01((Time.time - startTime) / duration);
		transform.position = Vector3.Lerp(Vector3.Lerp(from, bend, t), Vector3.Lerp(bend, to, t), t);
		if (t >= 1) {
			arrived = true;
			starBar.instance.AddStar();
			Destroy(gameObject);
		}
	}
}
