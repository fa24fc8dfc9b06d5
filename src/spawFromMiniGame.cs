using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The mini-game: each kick costs a step; the ball stopping in a circle gives 3 steps and the
/// circle's score, passing through one gives 1 step and half its score; the ball resting in a
/// goal scores 10 (1 each time it leaves one); a hole or goal sends the disc to a free spot; a
/// bonus lights the hint line. Circles, holes and bonuses are topped up while all is at rest.
/// With no steps left and all at rest the game is over until steps are added (addSteps' ad).
/// </summary>
public class spawFromMiniGame : MonoBehaviour {

	public static spawFromMiniGame instance;

	public GameObject isInCircle;
	public bool isGoldShaiba;
	public List<Rigidbody2D> rObjs = new List<Rigidbody2D>();
	public GameObject circle;
	public GameObject hole;
	public GameObject bonus;
	public int circles = 3;
	public int holes = 1;
	public int bonuses = 1;
	public Vector2 min = new Vector2(-7, -3.5f);
	public Vector2 max = new Vector2(7, 3.5f);
	public int steps = 10;
	public int score;
	public TextMesh stepsText;
	public TextMesh scoreText;
	public GameObject endPanel;
	Dictionary<GameObject, int> circleScores = new Dictionary<GameObject, int>();
	List<GameObject> spawned = new List<GameObject>();
	float endTime;

	void Awake () {
		instance = this;
	}

	void Start () {
		if (rObjs.Count == 0) rObjs.AddRange(FindObjectsOfType<Rigidbody2D>());
		mt.kick = false;
		mt.isHint = false;
	}

	void Update () {
		// Nothing else computes findVel in this scene; fishka and ball read it.
		mt.findVel = false;
		foreach (Rigidbody2D r in rObjs)
			if (Mathf.Abs(r.velocity.x) > 0.005f || Mathf.Abs(r.velocity.y) > 0.005f) mt.findVel = true;
		stepsText.text = steps.ToString();
		scoreText.text = score.ToString();
		if (mt.findVel) {
			endTime = Time.time + 1;
			return;
		}
		Fill(circle, "miniGameCircle", circles);
		Fill(hole, "miniGameHole", holes);
		Fill(bonus, "miniGameBonus", bonuses);
		bool over = steps <= 0 && Time.time > endTime;
		endPanel.SetActive(over);
		mt.player = over ? mt.eplayer.none : mt.eplayer.player1;
	}

	void Fill (GameObject prefab, string tag, int count) {
		for (int i = GameObject.FindGameObjectsWithTag(tag).Length; i < count; i++) {
			GameObject o = Instantiate(prefab, FreePos(), Quaternion.identity) as GameObject;
			spawned.Add(o);
			if (tag == "miniGameCircle") circleScores[o] = Random.Range(1, 5) * 5;
		}
	}

	Vector3 FreePos () {
		spawned.RemoveAll(g => g == null);
		Vector3 p = Vector3.zero;
		for (int n = 0; n < 50; n++) {
			p = new Vector3(Random.Range(min.x, max.x), Random.Range(min.y, max.y));
			bool free = true;
			foreach (Rigidbody2D r in rObjs)
				if (Vector2.Distance(r.transform.position, p) < 1.5f) free = false;
			foreach (GameObject g in spawned)
				if (Vector2.Distance(g.transform.position, p) < 1.5f) free = false;
			if (free) break;
		}
		return p;
	}

	public void AddSteps (int n) {
		steps += n;
	}

	public void RemoveStep () {
		steps--;
		endTime = Time.time + 1;
	}

	public void AddScore (int n) {
		score += n;
	}

	public int GetScoreInCircle (GameObject c) {
		int s;
		circleScores.TryGetValue(c, out s);
		return isGoldShaiba ? s * 2 : s;
	}

	public void SetInCircle (bool stopped, GameObject c) {
		int s = GetScoreInCircle(c);
		AddScore(stopped ? s : s / 2);
		circleScores.Remove(c);
	}

	/// <summary>
	/// A free spot for a disc that fell into a hole or rests in a goal.
	/// </summary>
	public Vector3 InHole () {
		return FreePos();
	}

	public void ActivateHint () {
		mt.isHint = true;
		foreach (Rigidbody2D r in rObjs) {
			fishka f = r.GetComponent<fishka>();
			if (f != null && f.noramlCircle != null && f.hintCircle != null)
				f.circle.GetComponent<SpriteRenderer>().sprite = f.hintCircle;
		}
	}
}
