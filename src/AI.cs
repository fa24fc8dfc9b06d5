/*
 * Computer opponent for player2. On its turn it sweeps a fan of directions from each of its pieces
 * and uses circle casts to find shots that reach the object tagged vorota1: straight through the
 * ball, off a border, or by way of another piece. Each route found is stored as a candidate with a
 * level, and the highest level is chosen; if none scores, a fallback kick toward the ball is
 * stored instead. About two seconds after selection, ki applies the force, and a reset through
 * AddKick is scheduled by name. The flags kick, kic and addkic keep these stages to one pass per
 * turn.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class AI : MonoBehaviour
{
	public	GameObject ball;
	/// <summary>
	/// Rebuilt in Start from the player2 pieces, so values set in the inspector are replaced.
	/// </summary>
	public	List<GameObject> gos;
	GameObject chosenPiece;
	fishka fis;
	/// <summary>
	/// Base angle from a piece to the ball; addedAngle is swept from -20 up to just under 20 in
	/// steps of 0.2, about 200 samples per piece.
	/// </summary>
	float angle;
	float addedAngle;
	public	bool kick;
	/// <summary>
	/// Set once a candidate is selected; it blocks planning until the reset clears it.
	/// </summary>
	public	bool kic;
	/// <summary>
	/// Set when the kick fires, so ki runs once per turn.
	/// </summary>
	public	bool addkic;
	Vector2 direct;
	public	float	radius;
	public	float radiusball;
	/// <summary>
	/// Time.time deadline: two seconds after selection, then pushed twenty seconds ahead by ki.
	/// </summary>
	float time;
	public	Material debugMat;
	public	bool isDebug;
	/// <summary>
	/// Candidates for the current turn; the reset clears it.
	/// </summary>
	public	List<ekick> kicks;
	public	LayerMask layer;

	/// <summary>
	/// One candidate route: the kick direction, the piece to kick, a priority level (higher wins),
	/// path vertices, and a debug line that is null unless isDebug is set.
	/// </summary>
	public	struct	ekick {
		public	Vector2			direction;
		public	GameObject	obj;
		public	int	level;
		public	List<Vector2>	points;
		public	GameObject	line;
	}

	/// <summary>
	/// The debug line is created at z = -1 with no vertices; they are filled in only when a
	/// candidate is selected.
	/// </summary>
	public	void AddKick (Vector2 Vdirection, GameObject Vobj, int Vlevel, List<Vector2> vec) {
		ekick	tempKick = new ekick ();
		tempKick.direction = Vdirection;
		tempKick.obj = Vobj;
		tempKick.level = Vlevel;
		tempKick.points = vec;
		if (isDebug) {		
			tempKick.line = new GameObject ("line");
			tempKick.line.AddComponent<LineRenderer> ();
			tempKick.line.AddComponent<layer_name> ().name_layer = "debug";
			tempKick.line.GetComponent<LineRenderer>().SetWidth (0.05f, 0.05f);
			tempKick.line.transform.position = new Vector3 (0, 0, -1);
			tempKick.line.GetComponent<LineRenderer> ().material = debugMat;
		}
		kicks.Add (tempKick);
	}

	/// <summary>
	/// Descending comparison for List.Sort: comparing levels 10 and 6 returns -4, so 10 sorts
	/// first. List.Sort is not stable, so equal levels come out in no set order.
	/// </summary>
	public int SortLevel (ekick level1, ekick level2) {
		return (level2.level - level1.level);
	}

	// Use this for initialization
	void Start ()
	{	
		kicks = new List<ekick> ();
		gos = new List<GameObject> ();
		ball = GameObject.FindGameObjectWithTag ("ball");
		// Only pieces owned by player2 are controlled here, and their tap objects are hidden.
		foreach (fishka tempF in FindObjectsOfType<fishka>()) {
			if (tempF.player == mt.eplayer.player2) {
				gos.Add (tempF.gameObject);
				tempF.tap.SetActive (false);
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		mt.AI = true;
		// Planning runs only on player2's turn, while mt.findVel is false and before a candidate
		// is selected.
		if (!mt.findVel && mt.player == mt.eplayer.player2 && mt.AI && !kic) {
			chosenPiece = null;
			direct = mt.Angle2Vector (angle + addedAngle, 0) * -1;
			foreach (GameObject go in gos) {
				// The piece's own collider is disabled so casts from its centre do not hit it; it
				// is restored after the sweep.
				go.GetComponent<Collider2D> ().enabled = false;
				addedAngle = -20;
				while (addedAngle < 20) {
					angle = mt.Angle2 (go.transform.position, ball.transform.position, 0);
					direct = mt.Angle2Vector (angle + addedAngle, 0) * -1;
					RaycastHit2D hit = Physics2D.CircleCast (go.transform.position, radius, direct, 100, layer);
					if (hit.collider != null){
						// Route level 10: the piece hits the ball, and the ball goes straight to
						// the goal.
						if (hit.collider.gameObject == ball) {
							Vector3 point = new Vector3(hit.point.x, hit.point.y, 0);
							// The ball moves along the line from the contact point through its
							// centre, so the contact-to-centre vector is negated.
							Vector3 posFromB = (point - ball.transform.position).normalized;
							posFromB *= -1;
							// The ball's collider is disabled so the next cast, which starts at
							// its centre, does not stop on the ball itself.
							hit.collider.gameObject.GetComponent<Collider2D> ().enabled = false;
							RaycastHit2D hit2 = Physics2D.CircleCast (ball.transform.position, radiusball, posFromB.normalized, 100, layer);
							hit.collider.gameObject.GetComponent<Collider2D> ().enabled = true;
							if(hit2.collider != null) {
								if (hit2.collider.tag == "vorota1") {
									kick = true;
									chosenPiece = go;
									Debug.DrawLine(chosenPiece.transform.position, hit.point);
									Debug.DrawLine (hit.transform.position, hit2.point);
									AddKick (direct, chosenPiece, 10, new List<Vector2>(new Vector2[]{chosenPiece.transform.position, hit.point, hit.transform.position, hit2.point}));
									// The break ends this piece's sweep at its first scoring
									// angle, so each piece adds at most one candidate.
									break;
								} else if (hit2.collider.tag == "border"){
									Vector3 point2 = new Vector3(hit2.point.x, hit2.point.y, 0);
									Vector2 normal = hit2.normal;
									// The border normal is turned 90 degrees into its tangent, and
									// reflecting across that tangent gives a mirror bounce. For a
									// wall with normal (0,1), contact point (0,0) and ball at
									// (-1,1), the reflected vector is (1,1).
									Vector3 axis = new Vector3(-normal.y, normal.x).normalized;
									Vector3 movingDirection = Vector3.Reflect (ball.transform.position - point2, axis).normalized;
									// The border is disabled so the bounce cast does not hit the
									// wall it starts from.
									hit2.collider.gameObject.GetComponent<Collider2D> ().enabled = false;
									RaycastHit2D hit3 = Physics2D.CircleCast (point2, radiusball, movingDirection, 100, layer);
									hit2.collider.gameObject.GetComponent<Collider2D> ().enabled = true;
									if (hit3.collider != null){
										if(hit3.collider.tag == "vorota1") {
											kick = true;
											chosenPiece = go;
											Debug.DrawLine(chosenPiece.transform.position, hit.point);
											Debug.DrawLine (hit.transform.position, hit2.point);
											Debug.DrawLine (hit2.point, hit3.point);
											AddKick (direct, chosenPiece, 9, new List<Vector2>(new Vector2[]{chosenPiece.transform.position, hit.point, hit.transform.position, hit2.point, hit2.point, hit3.point}));
											break;
										}
									}
								}
							}
						}
						// Route level 8: the piece bounces off a border into the ball, and the
						// ball then goes to the goal.
						if (hit.collider.tag == "border"){
							Vector3 point = new Vector3 (hit.point.x, hit.point.y, 0);
							Vector2 normal = hit.normal;
							Vector3 axis = new Vector3 (-normal.y, normal.x).normalized;
							Vector3 movingDirection = Vector3.Reflect (go.transform.position - point, axis).normalized;
							hit.collider.gameObject.GetComponent<Collider2D> ().enabled = false;
							RaycastHit2D hit2 = Physics2D.CircleCast (point, radiusball, movingDirection, 100, layer);
							hit.collider.gameObject.GetComponent<Collider2D> ().enabled = true;
							if (hit2.collider != null) {
								if (hit2.collider.tag == "ball"){
									Vector3 point2 = new Vector3 (hit2.point.x, hit2.point.y, 0);
									Vector3 posFromB = (point2 - hit2.transform.position).normalized;
									posFromB *= -1;
									hit2.collider.gameObject.GetComponent<Collider2D> ().enabled = false;
									RaycastHit2D hit3 = Physics2D.CircleCast (hit2.transform.position, radiusball, posFromB.normalized, 100, layer);
									hit2.collider.gameObject.GetComponent<Collider2D> ().enabled = true;
									if (hit3.collider != null) {
										if (hit3.collider.tag == "vorota1") {
											kick = true;
											chosenPiece = go;
											Debug.DrawLine(chosenPiece.transform.position, hit.point);
											Debug.DrawLine (hit.point, hit2.point);
											Debug.DrawLine (hit2.transform.position, hit3.point);
											AddKick (direct, chosenPiece, 8, new List<Vector2>(new Vector2[]{chosenPiece.transform.position, hit.point, hit.point, hit2.transform.position, hit3.point}));
											break;
										}
									}
								}
							}
						}
						// Routes through another piece tagged Player: that piece hits the ball
						// (level 6), or it bounces off a border into the ball (level 7).
						if (hit.collider.tag == "Player"){
							Vector3 point = new Vector3(hit.point.x, hit.point.y, 0);
							Vector3 posFromB = (point - hit.transform.position).normalized;
							posFromB *= -1;
							hit.collider.gameObject.GetComponent<Collider2D> ().enabled = false;
							// This leg uses radius rather than radiusball, because the moving body
							// is a piece.
							RaycastHit2D hit2 = Physics2D.CircleCast (hit.transform.position, radius, posFromB.normalized, 100, layer);
							hit.collider.gameObject.GetComponent<Collider2D> ().enabled = true;
							if(hit2.collider != null) {
								if (hit2.collider.tag == "ball") {
									Vector3 point2 = new Vector3(hit2.point.x, hit2.point.y, 0);
									Vector3 posFromB2 = (point2 - hit2.transform.position).normalized;
									posFromB2 *= -1;
									hit2.collider.gameObject.GetComponent<Collider2D> ().enabled = false;
									RaycastHit2D hit3 = Physics2D.CircleCast (hit2.transform.position, radiusball, posFromB2.normalized, 100, layer);
									hit2.collider.gameObject.GetComponent<Collider2D> ().enabled = true;
									if (hit3.collider != null) {
										if (hit3.collider.tag == "vorota1") {
											kick = true;
											chosenPiece = go;
											Debug.DrawLine(chosenPiece.transform.position, hit.point);
											Debug.DrawLine (hit.transform.position, hit2.point);
											Debug.DrawLine (hit2.transform.position, hit3.point);
											AddKick (direct, chosenPiece, 6, new List<Vector2>(new Vector2[]{chosenPiece.transform.position, hit.point, hit.transform.position, hit2.point, hit2.transform.position, hit3.point}));
											break;
										}
									}
								} else if(hit2.collider.tag == "border"){
									Vector3 point2 = new Vector3(hit2.point.x, hit2.point.y, 0);
									Vector2 normal2 = hit2.normal;
									Vector3 axis2 = new Vector3(-normal2.y, normal2.x).normalized;
									Vector3 movingDirection2 = Vector3.Reflect (hit.transform.position - point2, axis2).normalized;
									hit2.collider.gameObject.GetComponent<Collider2D> ().enabled = false;
									RaycastHit2D hit3 = Physics2D.CircleCast (point2, radiusball, movingDirection2, 100, layer);
									hit2.collider.gameObject.GetComponent<Collider2D> ().enabled = true;
									if (hit3.collider != null) {
										if(hit3.collider.tag == "ball"){
											Vector3 point3 = new Vector3(hit3.point.x, hit3.point.y, 0);
											Vector3 posFromB3 = (point3 - hit3.transform.position).normalized;
											posFromB3 *= -1;
											hit3.collider.gameObject.GetComponent<Collider2D> ().enabled = false;
											RaycastHit2D hit4 = Physics2D.CircleCast (hit3.transform.position, radiusball, posFromB3.normalized, 100, layer);
											hit3.collider.gameObject.GetComponent<Collider2D> ().enabled = true;
											if (hit4.collider != null) {
												if (hit4.collider.tag == "vorota1") {
													kick = true;
													chosenPiece = go;
													Debug.DrawLine(chosenPiece.transform.position, hit.point);
													Debug.DrawLine (hit.transform.position, hit2.point, Color.red);
													Debug.DrawLine (hit2.point, hit3.point, new Color32((byte)255, (byte)255, (byte)0, (byte)255));
													Debug.DrawLine (hit3.transform.position, hit4.point, Color.magenta);
													AddKick (direct, chosenPiece, 7, new List<Vector2>(new Vector2[]{chosenPiece.transform.position, hit.point, hit.transform.position, hit2.point, hit2.point, hit3.point, hit3.transform.position, hit4.point}));
													break;
												}
											}
										}
									}
								}

							}
						}
					}
					addedAngle += 0.2f;
				}
				// The ball collider is turned back on here as well, since a break can skip the
				// line inside the loop that restores it.
				go.GetComponent<Collider2D> ().enabled = true;
				ball.GetComponent<Collider2D> ().enabled = true;
			}
			// Fallback when no path scores: prefer pieces with greater x than the ball, otherwise
			// take the nearest piece. At least one piece is needed, or chosenPiece stays null.
			if (chosenPiece == null) {
				List<GameObject> best = new List<GameObject>();
				// Starts above any real distance, so the first piece checked always replaces it.
				float minDist = 10000000000;
				foreach (GameObject go in gos) {
					if (ball.transform.position.x < go.transform.position.x)
					{
						best.Add(go);
					}
				}
				if(best.Count == 0){
					foreach (GameObject go22 in gos) {
						float newD = Vector2.Distance(go22.transform.position, ball.transform.position);
						if(newD < minDist) {
							chosenPiece = go22;
							minDist = newD;
						}
					}
				}
				if(best.Count > 0) {
					foreach (GameObject go22 in best){
						float newD = Vector2.Distance(go22.transform.position, ball.transform.position);
						if(newD < minDist) {
							chosenPiece = go22;
							minDist = newD;
						}
					}
				}
				fis = chosenPiece.GetComponent<fishka> ();
				Vector3 posFromB = (chosenPiece.transform.position - ball.transform.position).normalized;
				posFromB *= -1;
				// The fallback aims along the ball-to-piece angle without negation, with a random
				// offset of up to 1 either way.
				angle = mt.Angle2 (ball.transform.position, chosenPiece.transform.position, 0);
				kick = true;
				addedAngle = UnityEngine.Random.Range(-1f, 1f);
				direct = mt.Angle2Vector (angle + addedAngle, 0);
				// Level 1 with an empty path, so its debug line has no vertices.
				AddKick (direct, chosenPiece, 1,new List<Vector2>(new Vector2[]{}));
			}
			
			if (kicks.Count > 0 && kick && !kic) {
				kic = true;
				// The kick fires two seconds after selection; the check at the end of Update waits
				// for this deadline.
				time = Time.time + 2;
				// After sorting, index 0 holds the highest level, and its piece and direction
				// become the ones used.
				kicks.Sort(SortLevel);
				chosenPiece = kicks[0].obj;
				direct = kicks[0].direction;
				if (isDebug){
					foreach (ekick tempKick in kicks) {
						LineRenderer temp = tempKick.line.GetComponent<LineRenderer>();
						temp.SetVertexCount(tempKick.points.Count);
						int i = 0;
						foreach (Vector2 v2 in tempKick.points){
							temp.SetPosition(i, v2);
							i++;
						}
					}
					// The selected route is drawn in red; the other candidates keep their default
					// colour.
					kicks[0].line.GetComponent<LineRenderer>().SetColors(new Color32((byte)255, (byte)0, (byte)0, (byte)255), new Color32((byte)255, (byte)0, (byte)0, (byte)255));
				}
			}
		}
		// Fires only after the delay, once per selection, and only while it is still player2's
		// turn and mt.findVel is false.
		if (Time.time > time && kic && mt.player == mt.eplayer.player2 && !mt.findVel && !addkic && chosenPiece != null) {
			addkic = true;
			ki ();
		}

	}

	/// <summary>
	/// The force is the normalized direction times twice mt.force.
	/// </summary>
	public	void	ki () {
		time = Time.time + 20;
		Invoke ("AddKick", 2);
		mt.mscript.Kick ();
		chosenPiece.GetComponent<Rigidbody2D> ().AddForce (direct.normalized * mt.force * 2);
	}

	/// <summary>
	/// Resets the flags and destroys the debug lines so the next turn starts clean.
	/// </summary>
	public void AddKick () {
		chosenPiece = null;
		kic = false;
		kick = false;
		addkic = false;
		foreach (ekick tempKick in kicks)
			if (tempKick.line != null) Destroy (tempKick.line);
		kicks.Clear ();
	}
}
