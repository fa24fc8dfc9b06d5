/*
 * Handles the ball's physics contacts: speed-scaled hit sounds, star pickups, goal detection in
 * matches and the tutorial, and a local mini-game of circles, holes, bonuses and goals run through
 * spawFromMiniGame. It reads the shared state in mt, chiefly mt.findVel, which Update uses to arm
 * isLocalKick. In the local game, the first circle stay or exit event after that settles the kick.
 * Goal and hole hits store a respawn point in newPos, which is applied only when SetNewPos is
 * called. SetAnimIN and SetAnimOut switch the collider off and on.
 */
using UnityEngine;

public class ball : MonoBehaviour
{
    public AudioClip[] aborder;
    public AudioClip[] afishka;
    public AudioClip[] ashatga;
    public AudioClip danger;
    public bool isTutorial;
    public bool isLocalGame;
    /// <summary>
    /// Set in Update while mt.findVel is true; cleared by whichever circle event consumes it first,
    /// so each kick is counted at most once.
    /// </summary>
    bool isLocalKick;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

        if (isLocalGame)
        {
            if (mt.findVel)
            {
                isLocalKick = true;
            }

            // In the local game, while mt.findVel is true, a ball moving under 0.08 on both axes
            // is stopped outright.
            if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.x) < 0.08f)
            {
                if (Mathf.Abs(GetComponent<Rigidbody2D>().velocity.y) < 0.08f)
                {
                    if (mt.findVel)
                    {
                        GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    }
                }
            }
        }
    }
    

    void OnTriggerStay2D(Collider2D obj)
    {
        // This runs on every physics step of the overlap, so isInCircle and the score label are
        // refreshed continuously.
        if (obj.tag == "miniGameCircle" && spawFromMiniGame.instance != null)
        {
            spawFromMiniGame.instance.isInCircle = obj.gameObject;

            if (!mt.findVel && isLocalKick)
            {
                isLocalKick = false;
                spawFromMiniGame.instance.AddSteps(3);
                spawFromMiniGame.instance.SetInCircle(true,obj.gameObject);
                obj.GetComponent<Animator>().SetTrigger("out");
                // The short delay lets the "out" animation start before the circle is removed.
                Destroy(obj.gameObject, 0.15f);
            }
            foreach (Transform item in obj.transform)
            {
                if (item.name == "score")
                {
                    int score = spawFromMiniGame.instance.GetScoreInCircle(obj.gameObject);
                    string txt = score.ToString();
                    // TextMesh rich text shows the score in red in this state.
                    if (spawFromMiniGame.instance.isGoldShaiba)
                    {
                        txt = "<color=red>" + score + "</color>";
                    }
                    item.GetComponent<TextMesh>().text = txt;
                }
            }
        }

        if (isLocalGame )
        {
            if (!mt.findVel)
            {
                if (obj.tag == "vorota1" || obj.tag == "vorota2")
                {
                    // InHole supplies the respawn point, kept until SetNewPos applies it.
                    newPos = spawFromMiniGame.instance.InHole();
                    spawFromMiniGame.instance.AddScore(10);
                    GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                    GetComponent<Rigidbody2D>().angularVelocity = 0;
                    GetComponent<Animator>().SetTrigger("on");
                }
            }
        }
    }

    void OnCollisionEnter2D(Collision2D obj)
    {
        if (obj.collider.tag == "border")
        {
            if (aborder.Length > 0)
            {
                
                float x = GetComponent<Rigidbody2D>().velocity.x;
                float y = GetComponent<Rigidbody2D>().velocity.y;
                if (x < 0)
                    x *= -1;
                if (y < 0)
                    y *= -1;
                // Volume is |vx| + |vy| clamped to 1 and halved, so 0–0.5; e.g. velocity (0.3,
                // −0.4) gives 0.7 → 0.35. Sounds play at the world origin.
                float norm = x + y;
                if (norm > 1)
                    norm = 1;
                norm = norm * 0.5f / 1;
                AudioSource.PlayClipAtPoint(aborder[Random.Range(0, aborder.Length)], Vector3.zero, norm);
            }
        }
        if (obj.collider.tag == "Player")
        {
            if (afishka.Length > 0)
            {
                
                float x = GetComponent<Rigidbody2D>().velocity.x;
                float y = GetComponent<Rigidbody2D>().velocity.y;
                if (x < 0)
                    x *= -1;
                if (y < 0)
                    y *= -1;
                // Same scale but clamped at 5: (1, 1) gives 2 → 0.2, and (3, −4) gives 7 → 5 →
                // 0.5.
                float norm = x + y;
                if (norm > 5)
                    norm = 5;
                norm = norm * 0.5f / 5;
                AudioSource.PlayClipAtPoint(afishka[Random.Range(0, afishka.Length)], Vector3.zero, norm);
            }
        }
    }
    void OnTriggerEnter2D(Collider2D obj)
    {
        if (obj.tag == "star")
        {
            // For player1 a copy of the star sprite flies to the star bar; otherwise the bar
            // spawns a star directly. The pickup is destroyed in both cases.
            if (mt.player == mt.eplayer.player1)
            {
                var flyingStar = new GameObject("star");
                flyingStar.transform.position = obj.transform.position;
                var spr = flyingStar.AddComponent<SpriteRenderer>();
                spr.sprite = obj.GetComponent<SpriteRenderer>().sprite;
                spr.sortingLayerName = "help";
                // Start is called by hand so its setup runs before SetPoints; Unity would
                // otherwise first call it just before the component's first Update.
                flyingStar.AddComponent<curvePathSeek>().Start();
                
                flyingStar.GetComponent<curvePathSeek>().SetPoints(obj.transform.position, starBar.instance.GetPosition());
            }
            else {
               
                starBar.instance.Spawn();
            }
            Destroy(obj.gameObject);
        }
        if (obj.tag == "shtanga")
        {
            if (ashatga.Length > 0)
            {
                
                AudioSource.PlayClipAtPoint(ashatga[Random.Range(0, ashatga.Length)], Vector3.zero, 0.3f);
            }
        }
        if (obj.tag == "dangerzone")
        {
            Vector2 heading =  GetComponent<Rigidbody2D>().velocity.normalized;
            var hits = Physics2D.RaycastAll(transform.position, heading);

            foreach (RaycastHit2D item in hits)
            {
                if (item.collider != null)
                {
                    if (item.collider.tag == "vorota1" || item.collider.tag == "vorota2")
                    {

                        float x = GetComponent<Rigidbody2D>().velocity.x;
                        float y = GetComponent<Rigidbody2D>().velocity.y;
                        if (x < 0)
                            x *= -1;
                        if (y < 0)
                            y *= -1;
                        float norm = x + y;
                        if (norm > 5)
                            norm = 5;
                        norm = norm * 0.5f / 5;
                        if (danger != null)
                        {
                   
                            AudioSource.PlayClipAtPoint(danger, Vector3.zero, norm);
                        }
                    }
                }
            }
        }

        if(!isTutorial && !isLocalGame)
        {
            // Only counts while no goal is already recorded. vorota1 credits player2 and vorota2
            // credits player1, then the velocity and local position go to streaming under this
            // object's id_stream id.
            if (!mt.mscript.goal)
            {
                if (obj.tag == "vorota1")
                {
                    if (mt.player == mt.eplayer.player1 || mt.mode == gameModes.emodes.ai || mt.mode == gameModes.emodes.twoplayers)
                    {
                        // In ai or twoplayers mode, only the false-flag call below runs. With
                        // player1 in another mode, the true-flag call runs, and the false-flag
                        // call also runs if mt.AI is set.
                        if(mt.player == mt.eplayer.player1 && mt.mode != gameModes.emodes.ai && mt.mode != gameModes.emodes.twoplayers)
                        mt.mscript.SetGoal(mt.eplayer.player2, true);

                        if(mt.mode == gameModes.emodes.ai || mt.mode == gameModes.emodes.twoplayers || mt.AI)
                        mt.mscript.SetGoal(mt.eplayer.player2, false);

                        streaming.AddActionVelocity(GetComponent<id_stream>().id, GetComponent<Rigidbody2D>().velocity, transform.localPosition);
                    }
                }
                if (obj.tag == "vorota2")
                {
                    if (mt.player == mt.eplayer.player1 || mt.mode == gameModes.emodes.ai || mt.mode == gameModes.emodes.twoplayers)
                    {
                        if (mt.player == mt.eplayer.player1 && mt.mode != gameModes.emodes.ai && mt.mode != gameModes.emodes.twoplayers)
                            mt.mscript.SetGoal(mt.eplayer.player1, true);
                        
                        if (mt.mode == gameModes.emodes.ai || mt.mode == gameModes.emodes.twoplayers || mt.AI)
                        mt.mscript.SetGoal(mt.eplayer.player1, false);

                        streaming.AddActionVelocity(GetComponent<id_stream>().id, GetComponent<Rigidbody2D>().velocity, transform.localPosition);
                    }
                }
            }
        }
        else if (isTutorial)
        {
            // In the tutorial only vorota2 reacts, calling mt.tutr.GOAL.
            if (obj.tag == "vorota2")
            {
                mt.tutr.GOAL();
            }
        }

        if (isLocalGame)
        {
            if (obj.tag == "miniGameHole")
            {
              // The ball stops and plays "inHole" while the hole plays "out" and is removed 1.05 s
              // later; the respawn point waits in newPos.
              newPos =  spawFromMiniGame.instance.InHole();
                GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                GetComponent<Rigidbody2D>().angularVelocity = 0;
                GetComponent<Animator>().SetTrigger("inHole");
                obj.GetComponent<Animator>().SetTrigger("out");
                Destroy(obj.gameObject, 1.05f);
            }

            if (obj.tag == "miniGameBonus")
            {
                spawFromMiniGame.instance.ActivateHint();
                Destroy(obj.gameObject);
            }
        }

    
    }
    Vector3 newPos = Vector3.zero;

    void OnTriggerExit2D(Collider2D obj)
    {
        if (obj.tag == "miniGameCircle" && spawFromMiniGame.instance != null)
        {
            // Leaving any circle clears the current circle and its score label.
            spawFromMiniGame.instance.isInCircle = null;
            if (isLocalKick)
            {
                isLocalKick = false;

                spawFromMiniGame.instance.AddSteps(1);
                spawFromMiniGame.instance.SetInCircle(false, obj.gameObject);
                obj.GetComponent<Animator>().SetTrigger("out");
                Destroy(obj.gameObject, 0.15f);
            }
            foreach (Transform item in obj.transform)
            {
                if (item.name == "score")
                {
                    item.GetComponent<TextMesh>().text = string.Empty;
                }
            }
        }

        if (isLocalGame)
        {
            if (obj.tag == "vorota1" || obj.tag == "vorota2")
            {
                spawFromMiniGame.instance.AddScore(1);
            }
        }
    }

    public void SetAnimIN()
    {
        // With the collider off, no triggers or collisions reach this ball until SetAnimOut.
        GetComponent<Collider2D>().enabled = false;
    }
    public void SetNewPos()
    {
        gameObject.transform.localPosition = newPos;
    }

    public void SetAnimOut()
    {
        GetComponent<Collider2D>().enabled = true;
    }
}
