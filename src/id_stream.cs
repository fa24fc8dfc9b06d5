using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Network identity of a piece or the ball. Holds the home position, the slide home after a goal,
/// and the opponent's actions queued by streaming, each applied once Time.time reaches its time
/// (streaming already maps the remote clock onto the local one, with buffer_time added).
/// </summary>
public class id_stream : MonoBehaviour {

	public enum eaction { kick, velocity, arrow, teleport }

	public struct action {
		public eaction type;
		public bool goal;
		public bool endTurn;
		public Vector3 pos;
		public Vector3 vel;
		public mt.eplayer player;
		public float time;
	}

	public string id;
	public Vector3 pos;
	public Vector3 endPos;
	public bool animPos;
	public float timePos;
	public List<action> act = new List<action>();

	void Awake () {
		pos = transform.localPosition;
	}

	void Update () {
		if (animPos) {
			// Slides from endPos (t = 1) to the home position (t = 0) by timePos.
			float t = (timePos - Time.time) / 0.45f;
			if (t <= 0) {
				t = 0;
				animPos = false;
			}
			transform.localPosition = Vector3.Lerp(pos, endPos, t);
		}
		while (true) {
			action a;
			lock (act) {
				if (act.Count == 0 || act[0].time > Time.time) break;
				a = act[0];
				act.RemoveAt(0);
			}
			Apply(a);
		}
	}

	void Apply (action a) {
		if (a.goal) {
			// The player received is the side that kicks off next, so the goal went to the other.
			mt.mscript.SetGoal(a.player == mt.eplayer.player1 ? mt.eplayer.player2 : mt.eplayer.player1, false);
			return;
		}
		if (a.endTurn) {
			mt.mscript.Turn();
			return;
		}
		Rigidbody2D rb = GetComponent<Rigidbody2D>();
		fishka f = GetComponent<fishka>();
		Vector3 p = new Vector3(a.pos.x, a.pos.y, transform.localPosition.z);
		if (a.type == eaction.kick) {
			// vel holds the kicking force, pushed as the kicking side pushed it.
			transform.localPosition = p;
			rb.velocity = Vector2.zero;
			rb.AddForce(a.vel);
			if (f != null) f.arrow.SetActive(false);
			mt.mscript.Kick();
		}
		if (a.type == eaction.velocity) {
			transform.localPosition = p;
			rb.velocity = a.vel;
		}
		if (a.type == eaction.arrow && f != null) {
			// pos is the arrow's scale negated, vel.x its angle on the other side's table.
			float power = -a.pos.y;
			f.arrow.SetActive(power > 0.3f);
			f.arrow.transform.rotation = Quaternion.Euler(0, 0, a.vel.x + 180);
			f.arrow.transform.localScale = new Vector3(-a.pos.x, power, 1);
			f.arrow.GetComponent<SpriteRenderer>().color = f.gcs.Evaluate(power);
		}
		if (a.type == eaction.teleport) {
			// Sent in the other side's coordinates: mirrored here as kicks are.
			transform.localPosition = new Vector3(-a.pos.x, -a.pos.y, transform.localPosition.z);
			rb.velocity = Vector2.zero;
			rb.angularVelocity = 0;
		}
	}

	public void AddAction (eaction type, Vector3 pos, Vector3 vel, float time) {
		action a = new action();
		a.type = type;
		a.pos = pos;
		a.vel = vel;
		a.time = time;
		lock (act) {
			act.Add(a);
		}
	}

	public void AddGoal (mt.eplayer player, int score, float time) {
		action a = new action();
		a.goal = true;
		a.player = player;
		a.time = time;
		lock (act) {
			act.Add(a);
		}
	}

	public void AddEndTurn (float time) {
		action a = new action();
		a.endTurn = true;
		a.time = time;
		lock (act) {
			act.Add(a);
		}
	}

	public void ResetPosition () {
		animPos = false;
		transform.localPosition = pos;
		GetComponent<Rigidbody2D>().velocity = Vector2.zero;
		GetComponent<Rigidbody2D>().angularVelocity = 0;
	}
}
