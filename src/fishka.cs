/*
 * Drives one player piece: it turns pointer drags into aimed shots and kicks its own Rigidbody2D.
 * Update checks shared static state in mt each frame (player, findVel, kick, mode) and calls
 * Control only while this piece may be aimed. Control smooths the pointer and turns a double tap
 * into a reversed shot. It sizes the force by drag distance, arms a mega shot after full power is
 * held, and in hint mode casts ahead to draw predicted paths. Outside tutorial and local games,
 * kicks and arrow state go out through streaming. Collision and trigger callbacks play impact
 * sounds and handle vorota and miniGameHole contacts, which move the piece through SetAnimIN,
 * SetNewPos and SetAnimOut.
 */
using UnityEngine;
using System.Collections.Generic;

public class fishka : MonoBehaviour {
    /// <summary>
    /// Side this piece belongs to; it is compared with mt.player to decide whether the piece may be
    /// aimed and whether fxwhite is shown.
    /// </summary>
    public mt.eplayer player;
   
    public string id; // ид для спавна с онлайн и оффлайн
    public bool selected; // выбран ли сейчас или нет
    public GameObject arrow; // ссылка на объект стрелки
    public GameObject circle; // ссылка на круг для прицеливания
    public Vector2 newPos; // позиция для анимации появления
    public GameObject megaObj; // фон для мега удара
    public bool isAnimCheck; // играет ли анимация входа
    public bool inIsAnim; // в анимации
    bool megaShoot; // мегаудар
    /// <summary>
    /// Time after which a drag held at full power becomes a mega shot; every frame spent below full
    /// power pushes it 3 s ahead.
    /// </summary>
    float timeMegaShoot;
    bool animMegaShoot; // анимация мегаудара
    public bool doubleTap; // двойной тап
    /// <summary>
    /// Set 0.3 s after each grab; grabbing tap again before then counts as a double tap.
    /// </summary>
    float timeTap;
    /// <summary>
    /// The double tap ends once this time passes while the piece is not held, 2 s after it started.
    /// </summary>
    float doubleTime;
    /// <summary>
    /// Lerp progress for stretching the arrow during a mega shot, reset to 0 when the mega
    /// animation starts.
    /// </summary>
    float mega_time;
    public Animator AnimDouble;

    /// <summary>
    /// Each collision picks one clip at random; an empty array plays nothing.
    /// </summary>
    public AudioClip[] aborder, afishka, ashatga;

    /// <summary>
    /// Sampled with powerKick / 2, so the arrow colour runs from the gradient's start at no drag to
    /// its end at the 2-unit cap.
    /// </summary>
    public Gradient gcs;

    public GameObject tap;
    public GameObject fxcircle;
    public GameObject fxwhite;

    public LineRenderer line;
    public LineRenderer line2;

    public GameObject l_circle;
    public GameObject m_circle;
    public GameObject m_arrow;

    public LayerMask layer;

    public bool isTutorial;
    // спрайты
    public Sprite noramlCircle;
    public Sprite hintCircle;

    /// <summary>
    /// In local games spawFromMiniGame takes the place of mt.mscript, and nothing is streamed.
    /// </summary>
    public bool isLocalGame;
    bool isLocalKick;
    /// <summary>
    /// Recent pointer positions in world space, at most 10, averaged to steady the aim; cleared on
    /// release.
    /// </summary>
    public List<Vector2> mPos = new List<Vector2>();
   
    // Use this for initialization
    void Start() {
        // Both stay hidden until the piece is grabbed.
        arrow.SetActive(false);
        circle.SetActive(false);
        // An id_stream component, when present, overrides the id set on this component.
        if (GetComponent<id_stream>() != null) {
            id = GetComponent<id_stream>().id;
        }
    }
	
	// Update is called once per frame
	void Update () {
        // The arrow stays hidden while mt.findVel is set.
        if (mt.findVel) {
            arrow.SetActive(false);
        }
        // && binds tighter than ||, so Control runs when it is this side's turn and nothing is
        // moving or kicked. The side must be player1, or player2 in twoplayers mode; in any other
        // mode player2 pieces never take input here.
        if (mt.player == player && mt.player == mt.eplayer.player1 && !mt.findVel && !mt.kick || mt.player == player && mt.player == mt.eplayer.player2 && !mt.findVel && !mt.kick && mt.mode == gameModes.emodes.twoplayers) {
            Control();
        } else {
            if (circle.activeSelf) {
                circle.SetActive(false);
            }
            if (fxcircle.activeSelf) {
                fxcircle.SetActive(false);
            }
        }

        if (player == mt.player) {
            if (!fxwhite.activeSelf) {
                fxwhite.SetActive(true);
            }
        } else {
            if (fxwhite.activeSelf) {
                fxwhite.SetActive(false);
            }
        }
        // In local games a piece that has nearly stopped (both velocity components under 0.08)
        // while findVel is set clears mt.kick and is zeroed, which lets the next shot be aimed.
        if (isLocalGame) {
            if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x)<0.08f) {
                if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.y) < 0.08f) {
                    if (mt.findVel) {
                        mt.kick = false;
                        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    }
                }
            }
        }

        // Stops the periodic arrow sends whenever the piece is not held.
        if (!selected) {
            CancelInvoke("ReciveArrow");
        }
	}
    public void Control() {
        // The pointer is converted to world space with the main camera; the z component is dropped
        // when stored as Vector2.
        Vector3 ipos = Input.mousePosition;
        Vector3 touchScren = Camera.main.ScreenToWorldPoint(ipos);
        Vector2 touchPos;
        touchPos = new Vector2();
        // Smoothing: samples (0,0), (0.1,0) and (0.2,0) average to (0.1,0). With two samples or
        // fewer the raw position is used.
        if (selected) {
            mPos.Add(touchScren);
            if (mPos.Count > 10) {
                mPos.RemoveAt(0);
            }

            foreach (Vector2 pos in mPos) {
                touchPos += pos;
            }
            if (mPos.Count > 2) {
                touchPos = touchPos / mPos.Count;
            } else {
                touchPos = touchScren;
            }
            // If any two samples lie more than 0.6 apart, the raw position is used for this frame,
            // so fast moves are not dragged behind by the average.
            foreach (Vector2 pos in mPos) {
                foreach (Vector2 pos2 in mPos) {
                    if (pos != pos2) {
                        if (Vector2.Distance(pos, pos2) > 0.6f) {
                            touchPos = touchScren;
                        }
                    }
                }
            }
        }
        // The circle shows by default and is hidden below while held or in a double tap.
        circle.SetActive(true);
        
        // нажата ли кнопка
        if (Input.GetMouseButtonDown(0) && !selected) {
            // Only a ray hit on the tap object grabs this piece.
            RaycastHit2D[] hits = Physics2D.RaycastAll(touchScren, Vector3.forward);
            // нажали ли на этот объект
            foreach (var hit in hits) {
                if (hit.collider != null) {
                    if (hit.collider.gameObject == tap) {
                        // A second grab within 0.3 s of the last one turns on double-tap mode for
                        // 2 s and fires the AnimDouble trigger.
                        if (timeTap > Time.time && !doubleTap) {
                            doubleTap = true;
                            doubleTime = Time.time + 2f;
                            AnimDouble.SetTrigger("on");
                        }
                        selected = true;
                        arrow.SetActive(true);
                        // The Animator stays off while aiming; only the mega shot or a local-game
                        // kick turns it back on.
                        GetComponent<Animator>().enabled = false;
                        CancelInvoke("ReciveArrow");
                        // Sends arrow state three times a second while held; cancelling first
                        // keeps repeating invokes from stacking.
                        InvokeRepeating("ReciveArrow", 1f / 3f, 1f / 3f);
                        timeTap = Time.time + 0.3f;
                    }
                }
            }
            
        }
        if (selected == false) {
            if (doubleTime < Time.time) {
                doubleTap = false;
            }
        }
        if (doubleTap) {
            circle.SetActive(false);
        }

        // Release: the shot aims from the piece toward the smoothed pointer, and a double tap adds
        // 180 degrees.
        if (Input.GetMouseButtonUp(0) && selected) {
            selected = false;
            
            float angle = mt.Angle2(transform.position,touchPos,0);
            if (doubleTap) {
                angle = angle + 180;
            }
            Vector2 adir = mt.Angle2Vector(angle);
            // The drag length is capped at 2. Over 1.6 the force is powerKick * mt.force, and a
            // mega shot replaces it with 2.5 * mt.force. The lower bands overwrite it: a drag of
            // 1.2 gives 360 and 0.5 gives 50.
            float powerKick = Vector2.Distance(transform.position, touchPos);
            if (powerKick > 2f) {
                powerKick = 2f;
            }
            float force = 10000f;
            if (powerKick > 1.6f) {
                force = powerKick * mt.force;
            }
            if (animMegaShoot) {
                force = 2.5f * mt.force;
                GetComponent<Animator>().SetBool("mega", false);
                if (isTutorial) {
                    mt.tutr.isMega = true;
                }
            }
            if (powerKick <= 1.6f && powerKick >= 0.8f) {
                force = powerKick * 300;
            }
            if (powerKick <= 0.8f) {
                force = powerKick * (100);
            }
            
            // Releases of 0.6 or less apply no force but still reset the mega state and samples
            // below.
            if (powerKick > 0.6f) {
                if (isTutorial) {
                    if (doubleTap) {
                        mt.tutr.isBack = true;
                    } else {
                        mt.tutr.isNormal = true;
                    }
                    mt.tutr.Kick();
                }
                Vector2 force2 = adir * force;
                GetComponent<Rigidbody2D>().AddForce(force2);
                if (!isTutorial && !isLocalGame) {
                    // Networked play sends the id, the applied force and the local position.
                    streaming.AddActionKick(id, force2, transform.localPosition);
                }
                // mt.kick blocks Control on every piece until it is cleared, for example by Update
                // once a local-game piece stops.
                mt.kick = true;
                arrow.SetActive(false);
                doubleTap = false;
                if (!isTutorial && !isLocalGame) {
                    mt.mscript.Kick();
                }
                line.gameObject.SetActive(false);
                line2.gameObject.SetActive(false);
                l_circle.gameObject.SetActive(false);
                // Restores normal circle sprites on all pieces, taken from mt.mscript.fos or from
                // spawFromMiniGame rObjs in local games; isHint is then cleared, so a hint covers
                // one shot.
                if (mt.isHint && !isLocalGame) {
                    foreach (fishka fish in mt.mscript.fos) {
                        if (fish.noramlCircle != null && fish.hintCircle != null) {
                            fish.circle.GetComponent<SpriteRenderer>().sprite = fish.noramlCircle;
                        }
                    }
                }
                if (mt.isHint && isLocalGame) {
                    foreach(Rigidbody2D isobj in spawFromMiniGame.instance.rObjs) {
                        fishka fish = isobj.GetComponent<fishka>();
                        if (fish != null && fish.noramlCircle != null && fish.hintCircle != null) {
                            fish.circle.GetComponent<SpriteRenderer>().sprite = fish.noramlCircle;
                        }
                    }
                }
                mt.isHint = false;
                isLocalKick = true;
            }
            megaShoot = false;
            animMegaShoot = false;
            GetComponent<Animator>().SetBool("mega", false);
            megaObj.SetActive(false);
            mPos.Clear();
            // In local games a real kick turns the Animator back on and uses up a step through
            // RemoveStep.
            if (isLocalGame) {
                if (mt.kick) {
                    GetComponent<Animator>().enabled = true;
                    spawFromMiniGame.instance.RemoveStep();
                }
            }
        }
        if (selected) {

            circle.SetActive(false);
            
            // The arrow is rotated to face the drag; a double tap flips it 180 degrees to match
            // the shot direction.
            float angleT = mt.Angle2(transform.position, touchPos,1)+270;
            if (doubleTap) {
                angleT = angleT + 180;
            }
            arrow.transform.rotation= Quaternion.Euler(new Vector3(0, 0, angleT));


            float powerKick = Vector2.Distance(transform.position, touchPos);
            if (powerKick > 2f) {
                powerKick = 2f;
            }
            // The arrow shows only past 0.6, the same threshold that decides whether a release
            // kicks; at exactly 0.6 it keeps its previous state.
            if (powerKick < 0.6f) {
                arrow.SetActive(false);
            }
            if (powerKick > 0.6f) {
                arrow.SetActive(true);
            }
            // Full arrow length (y scale 1) is reached at the 2-unit cap.
            arrow.transform.localScale = new Vector3(1, powerKick / 2, 1);
            // During a mega shot the arrow stretches from powerKick / 2 to powerKick / 1.7 over
            // about one second; Lerp clamps t, so mega_time slightly above 1 has no further
            // effect.
            if (animMegaShoot) {
                Vector3 s0 = new Vector3(1, powerKick / 2, 1);
                Vector3 s1 = new Vector3(1, powerKick / 1.7f, 1);
                if (mega_time > 1) {
                    mega_time = 1;
                }
                mega_time += 1f*Time.deltaTime;
                arrow.transform.localScale = Vector3.Lerp(s0,s1,mega_time);
            }
            // Reaching full power outside hint mode arms megaShoot. timeMegaShoot was last pushed
            // ahead on the final sub-max frame, so the mega animation starts after full power has
            // been held for 3 s.
            if (powerKick >= 2f) { // 2
                if (!megaShoot && !mt.isHint) {
                    megaShoot = true;
                }
            }
            // Any frame below full power cancels an arming or running mega shot, turns the
            // Animator off and hides megaObj.
            if (powerKick < 2f) {
                megaShoot = false;
                timeMegaShoot = Time.time + 3f;
                if (animMegaShoot) {
                    animMegaShoot = false; 
                    GetComponent<Animator>().SetBool("mega", false);
                    GetComponent<Animator>().enabled = false;
                    megaObj.SetActive(false);
                }
            }
            if (megaShoot && Time.time > timeMegaShoot && !animMegaShoot) {
                animMegaShoot = true;
                GetComponent<Animator>().enabled = true;
                GetComponent<Animator>().SetBool("mega", true);
                megaObj.SetActive(true);
                
                mega_time = 0;
            }
            arrow.GetComponent<SpriteRenderer>().color = (gcs.Evaluate(powerKick / 2f));
            // Hint lines appear only in hint mode and past 0.6; their positions are updated every
            // frame regardless.
            if (mt.isHint) {
                if (powerKick > 0.6f) {
                    line.gameObject.SetActive(true);
                    line2.gameObject.SetActive(true);
                    l_circle.gameObject.SetActive(true);
                    
                } else {
                    line.gameObject.SetActive(false);
                    line2.gameObject.SetActive(false);
                    l_circle.gameObject.SetActive(false);
                }
            }
            line.SetPosition(0, m_arrow.transform.position);
            // Path preview: a 0.54-radius circle cast along the arrow direction, up to 100 units
            // on layer. Each hit moves l_circle to the hit point minus a 0.55 offset along the hit
            // normal's angle. The loop stops at the first hit, other than this piece, tagged
            // Player, ball, border or miniGameCone.
            RaycastHit2D[] hits = Physics2D.CircleCastAll(transform.position,0.54f,mt.Angle2Vector(angleT+90),100f,layer);
            foreach (var hit in hits) {
                if (hit.collider != null) {
                    Vector3 colpos;
                    Vector3 pos2;
                    Vector3 pff;
                    float angl;
                    float x;
                    float y;
                    Vector3 ahit;
                    colpos = new Vector3(hit.point.x, hit.point.y, -0.1f);
                    pos2 = new Vector3(hit.normal.x, hit.normal.y, -1);
                    pff= new Vector3(transform.position.x, transform.position.y, -0.1f);
                    angl = mt.Angle2(Vector2.zero,pos2);
                    x = Mathf.Sin(angl * Mathf.Deg2Rad) * 0.55f ;
                    y = Mathf.Cos(angl * Mathf.Deg2Rad) * 0.55f ;
                    ahit = new Vector3(x, y);
                    l_circle.transform.position = (colpos - ahit);
                    if (hit.collider.gameObject != this.gameObject) {
                        if (hit.collider.tag == "Player" || hit.collider.tag == "ball") {
                            line.SetPosition(1, m_circle.transform.position);

                            float targetAngle;
                            Vector2 targetDir;
                            Vector3 apos2;
                            Vector3 apff;

                            // For another piece or the ball, line2 ends 1.5 units from the struck
                            // object's centre, along the mt.Angle2 direction between the contact
                            // point and that centre, shifted by ahit.
                            targetAngle = mt.Angle2(hit.point, hit.collider.gameObject.transform.position);
                            targetDir = mt.Angle2Vector(targetAngle);
                            apos2 = new Vector3(targetDir.x, targetDir.y);

                            apff = hit.collider.gameObject.transform.position - apos2 * 1.5f;
                            line2.SetPosition(0, m_circle.transform.position);
                            line2.SetPosition(1, apff-ahit);
                            break;
                        }
                    }
                    if (hit.collider.gameObject != this.gameObject) {
                        if (hit.collider.tag == "border") { // "border"
                            line.SetPosition(1, m_circle.transform.position);

                            float aa;
                            float bb;
                            Vector3 contactPos;
                            Vector3 apos2;
                            Vector3 tangent;

                            
                            apos2 = transform.position - new Vector3(hit.point.x, hit.point.y);
                            // apos2 ends up as the surface normal, and tangent is that normal
                            // turned 90 degrees.
                            apos2 = hit.normal;
                            aa = mt.Angle2(Vector3.zero,transform.position- new Vector3(hit.point.x, hit.point.y));
                            bb = mt.Angle2(Vector3.zero, apos2);
                            contactPos = new Vector2(hit.point.x, hit.point.y) - ahit;

                            tangent = new Vector3(-apos2.y, apos2.x).normalized;
                            // Reflecting about the tangent flips the tangent part of the
                            // contact-to-piece vector and keeps its normal part. This mirrors the
                            // incoming path about the normal to give the bounce, drawn 1.5 units
                            // long.
                            Vector3 bounce = Vector3.Reflect(transform.position-contactPos, tangent).normalized*1.5f;

                            line2.SetPosition(0, m_circle.transform.position);
                            line2.SetPosition(1, bounce+contactPos-ahit);
                            break;
                        }
                    }
                    // Before the miniGameCone check, l_circle is placed again using the hit point
                    // raised 0.15 units; hits that reach here keep this placement.
                    colpos = new Vector3(hit.point.x, hit.point.y+0.15f, -0.1f);
                    pos2 = new Vector3(hit.normal.x, hit.normal.y, -1);
                    pff = new Vector3(transform.position.x, transform.position.y, -0.1f);
                    angl = mt.Angle2(Vector2.zero, pos2);
                    x = Mathf.Sin(angl * Mathf.Deg2Rad) * 0.55f;
                    y = Mathf.Cos(angl * Mathf.Deg2Rad) * 0.55f;
                    ahit = new Vector3(x, y);
                    l_circle.transform.position = (colpos - ahit);
                    if (hit.collider.gameObject != this.gameObject) {
                        // Cones get the same mirrored bounce preview as borders.
                        if (hit.collider.tag == "miniGameCone") { // miniGameCone
                            line.SetPosition(1, m_circle.transform.position);

                            float aa;
                            float bb;
                            Vector3 contactPos;
                            Vector3 apos2;
                            Vector3 tangent;


                            apos2 = transform.position - new Vector3(hit.point.x, hit.point.y);
                            apos2 = hit.normal;
                            aa = mt.Angle2(Vector3.zero, transform.position - new Vector3(hit.point.x, hit.point.y));
                            bb = mt.Angle2(Vector3.zero, apos2);
                            contactPos = new Vector2(hit.point.x, hit.point.y) - ahit;

                            tangent = new Vector3(-apos2.y, apos2.x).normalized;
                            Vector3 bounce = Vector3.Reflect(transform.position - contactPos, tangent).normalized * 1.5f;

                            line2.SetPosition(0, m_circle.transform.position);
                            line2.SetPosition(1, bounce + contactPos - ahit);
                            break;
                        }
                    }
                }
            }
        }
        // fxcircle shows exactly when circle is hidden and is scaled uniformly by the arrow's 0–1
        // length.
        if (!circle.activeSelf) {
            fxcircle.SetActive(true);
        } else {
            fxcircle.SetActive(false);
        }
        fxcircle.transform.localScale = new Vector3(arrow.transform.localScale.y, arrow.transform.localScale.y, arrow.transform.localScale.y);
        
    }
    void ReciveArrow() { // отправляем информацию о стрелке
        Vector3 rot = arrow.transform.rotation.eulerAngles;
        if (!isTutorial && !isLocalGame) {
            // Sends the arrow's scale, with its z rotation packed as (rot.z, 0).
            streaming.AddActionArrow(id, arrow.transform.localScale, new Vector2(rot.z, 0f));
        }
    }
    void OnCollisionEnter2D(Collision2D obj) {
        if (obj.collider.tag == "border") { // "border"
            if (aborder.Length > 0) {
                // Volume is |vx| + |vy| capped at 1 and halved: velocity (0.3, -0.4) gives 0.7, so
                // volume 0.35. The clip plays at the world origin.
                float v0 = GetComponent<Rigidbody2D>().velocity.x;
                float v1 = GetComponent<Rigidbody2D>().velocity.y;

                if (v0 < 0) {
                    v0 = v0 * -1;
                }
                if (v1 < 0) {
                    v1 = v1 * -1;
                }
                float v = v0 + v1;
                if (v > 1) {
                    v = 1;
                }
                v = v * 0.5f / 1;
                AudioSource.PlayClipAtPoint(aborder[Random.Range(0, aborder.Length)], Vector3.zero, v);
            }
        }
        if (obj.collider.tag == "Player") {
            if (afishka.Length > 0) {
                // Here the cap is 5, scaled to at most 0.5: (1, 1) gives 2, so 0.2, and (2, -4)
                // gives 0.5.
                float v0 = GetComponent<Rigidbody2D>().velocity.x;
                float v1 = GetComponent<Rigidbody2D>().velocity.y;

                if (v0 < 0) {
                    v0 = v0 * -1;
                }
                if (v1 < 0) {
                    v1 = v1 * -1;
                }
                float v = v0 + v1;
                if (v > 5) {
                    v = 5;
                }
                v = v * 0.5f / 5;
                AudioSource.PlayClipAtPoint(afishka[Random.Range(0, afishka.Length)], Vector3.zero, v);
            }
        }
    }
    

    void OnTriggerEnter2D(Collider2D obj) {
        
        if(obj.tag == "shtanga") {
            if (ashatga.Length > 0) {
                float v0 = GetComponent<Rigidbody2D>().velocity.x;
                float v1 = GetComponent<Rigidbody2D>().velocity.y;

                if (v0 < 0) {
                    v0 = v0 * -1;
                }
                if (v1 < 0) {
                    v1 = v1 * -1;
                }
                float v = v0 + v1;
                if (v > 5) {
                    v = 5;
                }
                v = v * 0.5f / 5;
                // shtanga hits always play at volume 0.3.
                AudioSource.PlayClipAtPoint(ashatga[Random.Range(0, ashatga.Length)], Vector3.zero, 0.3f);
            }
        }
        if (isLocalGame) {
            // Entering a hole in local games stops the piece, takes its target from InHole and
            // starts the inHole animation; the hole plays out and is destroyed after 1.05 s.
            if (obj.tag == "miniGameHole") {
                inIsAnim = true;
                newPos = spawFromMiniGame.instance.InHole();
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                GetComponent<Rigidbody2D>().angularVelocity = 0;
                gameObject.GetComponent<Animator>().SetTrigger("inHole");
                obj.GetComponent<Animator>().SetTrigger("out");
                Destroy(obj.gameObject, 1.05f);
            }
        }
    }
    void OnTriggerStay2D(Collider2D obj) {
        if (isLocalGame) {
            // In local games a piece resting over vorota1 or vorota2 with its collider enabled is
            // stopped and sent to a spot from InHole through the on animation.
            if (!mt.findVel && GetComponent<Collider2D>().enabled) {
                if (obj.tag == "vorota1" || obj.tag == "vorota2") {
                    newPos = spawFromMiniGame.instance.InHole();
                    GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    GetComponent<Rigidbody2D>().angularVelocity = 0;
                    GetComponent<Animator>().SetTrigger("on");
                }
            }
        }
        if (obj.tag == "vorota1" || obj.tag == "vorota2") {
            // Marks the entry animation when it is player1's turn, the AI is playing, or the mode
            // is twoplayers.
            if (mt.player == mt.eplayer.player1 || mt.AI || mt.mode == gameModes.emodes.twoplayers) {
                inIsAnim = true;
            }
        }
        if (!isTutorial && !isLocalGame) {
            if (obj.tag == "vorota1") { // голы

                // SetToPosFree runs only while no goal is pending, nothing is moving and
                // mt.mscript.teleportPositions is empty; its two flags tell vorota1 from vorota2.
                if (!mt.mscript.goal && !mt.findVel) {
                    if (mt.mscript.teleportPositions.Count == 0) {
                        if (mt.player == mt.eplayer.player1 || mt.AI || mt.mode == gameModes.emodes.twoplayers) {
                            mt.mscript.SetToPosFree(gameObject, true, false);
                        }
                    }
                }
            }
            if (obj.tag == "vorota2") { // голы
                if (!mt.mscript.goal && !mt.findVel) {
                    if (mt.mscript.teleportPositions.Count == 0) {
                        if (mt.player == mt.eplayer.player1 || mt.AI || mt.mode == gameModes.emodes.twoplayers) {
                            mt.mscript.SetToPosFree(gameObject, false, true);
                        }
                    }
                }
            }
        }
    }
    
    void OnTriggerExit2D(Collider2D obj) {
        // A zero newPos means no move is pending, so leaving a trigger clears inIsAnim only then.
        if (newPos == Vector2.zero) {
            inIsAnim = false;
        }
    }
    /// <summary>
    /// The collider stays off between SetAnimIN and SetAnimOut, so triggers and collisions are
    /// ignored while the piece moves; newPos must already be set before SetNewPos.
    /// </summary>
    public void SetAnimIN() {
        GetComponent<Collider2D>().enabled = false;
    }
    public void SetNewPos() {
        gameObject.transform.position = newPos;
    }
    /// <summary>
    /// Turns the collider back on and drops newPos from the pending teleport list, then clears the
    /// animation state 0.33 s later.
    /// </summary>
    public void SetAnimOut() {
        GetComponent<Collider2D>().enabled = true;
        if(mt.mscript != null) {
            mt.mscript.teleportPositions.Remove(newPos);
        }
        Invoke("aout", .33f);
    }
    public void aout() {
        inIsAnim = false;
        newPos = Vector2.zero;
        isAnimCheck = false;
    }
}
