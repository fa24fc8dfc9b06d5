/*
 * Runs one match of a turn-based flicking game. Start reads the mode from the static mt state and
 * then either shows the lobby or match screen (starting matchmaking for online modes), or sets up
 * an AI or two-player game against a bot skin and takes the bid. Each frame, Update watches the
 * velocity of every id_stream body. Once all bodies stop after a kick, and no goal, teleport or
 * piece animation is pending, the turn passes to the other side, and timer.Turn fires when the
 * 30-second turn deadline passes. SetGoal scores the goal and schedules SetAnimPos, SetBallPos and
 * ExitGoal, and ExitGoal resets the pieces and ends the game once a score reaches mt.maxGoals.
 */
using System.Collections.Generic;
using UnityEngine;
public class main : MonoBehaviour
{
      /// <summary>
      /// Filled in Start with every id_stream in the scene; velocity checks, kicks and position
      /// resets all loop over this array.
      /// </summary>
      public id_stream[] gos;
      public fishka[] fos;
	public GameObject ball;
	/// <summary>
	/// True from SetGoal until ExitGoal; while set, Update neither ends the turn nor fires the turn
	/// timer.
	/// </summary>
	public bool goal;
      /// <summary>
      /// p1 and p2 mark which side kicks off after the current goal: SetGoal sets one, ExitGoal
      /// gives that side the turn and then clears both.
      /// </summary>
      bool p1;
      bool p2;
      public TextMesh score;
      public Sprite defSp;
      public Sprite AiSp;
      public SpriteRenderer userIco1;
      public SpriteRenderer userIco2;
      public Animator animUserIco1;
      public Animator animUserIco2;
      public TextMesh userName1;
      public TextMesh userName2;
      public TextMesh userLevel1;
      public TextMesh userLevel2;
      public Animator time1;
      public Animator time2;
      public Animator AnimGoal;
      public Animator AnimFoul;
      public Animator AnimFXGoal1;
      public Animator AnimFXGoal2;
      public Animator LineFX;
      public Animator Line2FX;
      public GameObject FXGoal1;
      public GameObject FXGoal2;
      /// <summary>
      /// Cplayer, NormalMode and ForceMode are copies of mt state, rewritten on every Update.
      /// </summary>
      public mt.eplayer Cplayer;
      public gameModes.emodes NormalMode;
      public gameModes.emodes ForceMode;
      /// <summary>
      /// SetToPosFree appends each teleport target here; while the list has entries, Update holds
      /// back both the turn change and the turn timer.
      /// </summary>
      public List<Vector2> teleportPositions;
      public lobby lobb;
      public match matc;
      public endlevel EndLevel;
      /// <summary>
      /// Counts rematch requests; Revans restarts the game on the second one and then sets it back
      /// to zero.
      /// </summary>
      public int revans;
      public bool startgame;
      public bool endgame;
      /// <summary>
      /// Deadline for the current turn, set to Time.time + 30 whenever a turn begins.
      /// </summary>
      float timeTurn;
      public TextMesh debug;
      public mini_skin mini_skin1;
      public mini_skin mini_skin2;
      public TextMesh info;
      public chatsystem chat;
      public AudioClip sound_end_round;
      public AudioClip[] sound_kick;
      /// <summary>
      /// Per-axis speed below which Update zeroes a body's velocity and spin, so slow drift does
      /// not keep a turn running.
      /// </summary>
      public float noiseGate;

      public GameObject b_pricel;

      public TextMesh b_pricel_num;
      public GameObject line1;
      public GameObject line2;
      public GameObject circle;

      public Animator InfoPanel;
      public TextMesh TextInfoPanel;
      public GameObject XP_bar;
      public TextMesh cLevel;
      public TextMesh nLevel;

      public Animator CoinsPanel;
      public TextMesh textCoins;
      public bids bids;
      public bids champbids;

      public TextMesh moneyScoreText;
      public SpriteRenderer moneyScoreRenderer;
      public Sprite moneyScoreSprite;

      public Animator shake;
      public chatUserInfo userInfo;

      public GameObject userInfoPlayer1;
      public GameObject userInfoPlayer2;

      /// <summary>
      /// Local copy of mt.maxGoals shown in info; Update refreshes both whenever mt.maxGoals
      /// changes.
      /// </summary>
      public int maxgoal = 3;

      void Start()
      {
            // OnDestroy removes this handler and the two experience handlers, so a destroyed scene
            // is not called back.
            mt.onChangeCoins +=OnChangeCoins;
            mt.AI = false;
            mt.player = mt.eplayer.none;
            mt.LoadUserStat();
            // Other code reaches this component through mt.mscript; Turn, for one, calls
            // setAnimUserState through it.
            mt.mscript = this.GetComponent<main>();
            gos = (id_stream[])Object.FindObjectsOfType(typeof(id_stream));
            fos = (fishka[])Object.FindObjectsOfType(typeof(fishka));
            if(mt.user1.name!=string.Empty)
            userName1.text = mt.user1.name;
            userLevel1.text = mt.user1.level.ToString();
            if(mt.user1.ico!=null)
            userIco1.sprite = mt.user1.ico;
            teleportPositions = new List<Vector2>();
            mt.scoreP1 = 0;
            mt.scoreP2 = 0;
            // fmode keeps the mode the game started in; ExitGoal copies it back into mt.mode when
            // a game ends.
            mt.fmode = mt.mode;
            // Online modes open the lobby and start matchmaking unless mt.noFind is set; mt.player
            // stays none until a match sets it.
            if (mt.mode == gameModes.emodes.blitz || mt.mode == gameModes.emodes.worlchamp
                || mt.mode == gameModes.emodes.blitzBids || mt.mode == gameModes.emodes.worlchampBids)
            {
                lobb.gameObject.SetActive(true);
                if(!mt.noFind)
                streaming.FindMatch();
            }
            if (mt.mode == gameModes.emodes.friend)
            {
                  lobb.gameObject.SetActive(true);
            }
            // In AI mode the local user is always player1 and moves first, the bid is taken at
            // once and play starts without a lobby.
            if (mt.mode == gameModes.emodes.ai)
            {
                  GetComponent<AI>().enabled = true;
                  mt.player = mt.eplayer.player1;
                  userLevel2.text = "AI";
                  mt.user2.id = "bot";
                  AITWO();
                  mt.RemoveMoney(mt.bid);
                  startgame = true;
            }
            if (mt.mode == gameModes.emodes.champ)
            {
                  matc.gameObject.SetActive(true);
            }
            if (mt.mode == gameModes.emodes.twoplayers)
            {
                  // Random.Range with int bounds excludes the upper one, so this yields 0 or 1 and
                  // picks either side to start with equal odds.
                  int random = Random.Range(0, 2);
                  switch (random)
                  {
                        case 0:
                              mt.player = mt.eplayer.player1; break;
                        case 1:
                              mt.player = mt.eplayer.player2; break;
                  }
                  AITWO();
                  mt.RemoveMoney(mt.bid);
                  mt.user2.id = "bot";
                  startgame = true;
            }
            // For lobby-based modes mt.player is still none here, so both icons go idle and both
            // timers off.
            setAnimUserState(mt.player);
            mini_skin1.SetSkin(PlayerPrefs.GetString("type_skin"), PlayerPrefs.GetInt("num_skin"));
            mt.countkick = 0;
            maxgoal = mt.maxGoals;
            info.text = maxgoal.ToString();
            // The stake shown is the bid for ordinary modes and bidScore for the world
            // championship ones, which also swap in a different icon.
            if (mt.mode != gameModes.emodes.worlchamp && mt.mode != gameModes.emodes.worlchampBids)
            {
                // The format groups digits with spaces and Trim drops the leftover leading spaces:
                // 1500 becomes "1 500", and a bid of 0 shows as an empty text.
                moneyScoreText.text = mt.bid.ToString("# ### ###").Trim();
            }
            else
            {
                moneyScoreText.text = mt.bidScore.ToString("# ### ###").Trim();
                moneyScoreRenderer.sprite = moneyScoreSprite;
            }  
            mt.onAddExp += OnAddExp;
            mt.onLevelUp += OnLevelUp;
            SetLevelExp();
			starBar.instance.Spawn();
      }
      /// <summary>
      /// Records the experience totals as they stand at the start of a game into the FromEndLevel
      /// fields; Start and Revans call it before any experience is added.
      /// </summary>
      public void SetLevelExp()
      {
            mt.totalExpFromEndLevel = mt.total_exp;
            mt.currentExpFromEndLevel = mt.current_exp;
            mt.levelExpExpFromEndLevel = mt.level_exp;
            mt.nextExpFromEndLevel = mt.Get_next_exp();
      }
      void OnDestroy()
      {
            mt.onAddExp -= OnAddExp;
            mt.onLevelUp -= OnLevelUp;
            mt.onChangeCoins -= OnChangeCoins;
      }
      /// <summary>
      /// Shows the coin change panel; if add and remove are both true, the "+" text written last is
      /// the one that stays.
      /// </summary>
      void OnChangeCoins(bool add, bool remove, int coins)
      {
            if(remove)
            {
              CoinsPanel.SetTrigger("on");
              textCoins.text = "-"+coins.ToString("# ### ###").Trim();
            }

             if(add)
            {
             CoinsPanel.SetTrigger("on");
             textCoins.text = "+"+coins.ToString("# ### ###").Trim();
            }
      }
      /// <summary>
      /// The XP bar's x scale is the share of the level reached: 30 of 120 XP scales it to 0.25.
      /// </summary>
      void OnAddExp(int exp, int toNextLevelExp, int curExp, int curLevel)
      {
            InfoPanel.SetTrigger("on");
            TextInfoPanel.text = "+" + exp + " XP";
            cLevel.text = curLevel.ToString();
            nLevel.text = (curLevel + 1).ToString();
            float expFraction = (float)curExp / (float)toNextLevelExp;
            XP_bar.transform.localScale = new Vector3(expFraction, 1, 1);
      }
      void OnLevelUp(int level, int toNextLevelExp, int curExp)
      {
            InfoPanel.SetTrigger("on");
            TextInfoPanel.text ="Level UP! - "+level;
            cLevel.text = level.ToString();
            nLevel.text = (level+1).ToString();
            float expFraction = (float)curExp / (float)toNextLevelExp;
            XP_bar.transform.localScale = new Vector3(expFraction, 1, 1);
      }

      /// <summary>
      /// Each call counts one rematch vote; only the second vote restarts the game, with scores at
      /// zero, the side stored in revPlayer to move, and the bid taken again.
      /// </summary>
      public void Revans()
      {
            revans++;
			if (revans>=2)
            {
                  EndLevel.gameObject.SetActive(false);
                  mt.scoreP1 = 0;
                  mt.scoreP2 = 0;
                  mt.player = mt.revPlayer;
                  setAnimUserState(mt.player);
                  revans = 0;
                  endgame = false;
                  mt.RemoveMoney(mt.bid);
                  ads.counter = 0;
                  SetLevelExp();
                  starBar.instance.resetSystem();

            }
      }
      /// <summary>
      /// Switches icons, timers and line effects to the side whose turn begins, restarts the
      /// 30-second deadline, and passing none sets everything idle.
      /// </summary>
      public void setAnimUserState(mt.eplayer animPlayer)
      {
            if (animPlayer == mt.eplayer.player1)
            {
                  animUserIco1.SetTrigger("active");
                  animUserIco2.SetTrigger("inactive");
                  time1.SetTrigger("on");
                  time2.SetTrigger("off");
                  timeTurn = Time.time + 30f;
                  LineFX.SetTrigger("player1");
                  Line2FX.SetTrigger("player1");

                  // The hint button appears only on player1's turn and never in two-player mode; a
                  // count above 10000 is shown as "unlim".
                  if (mt.mode != gameModes.emodes.twoplayers)
                  {
                        b_pricel.SetActive(true);
                        b_pricel_num.text = mt.numHints.ToString();

                        if(mt.numHints>10000)
                        {
                        b_pricel_num.text="unlim";
                        }
                  }
            }
            if (animPlayer == mt.eplayer.player2)
            {
                  animUserIco2.SetTrigger("active");
                  animUserIco1.SetTrigger("inactive");
                  time2.SetTrigger("on");
                  time1.SetTrigger("off");
                  timeTurn = Time.time + 30f;
                  LineFX.SetTrigger("player2");
                  Line2FX.SetTrigger("player2");
                  b_pricel.SetActive(false);
            }
            if (animPlayer == mt.eplayer.none)
            {
                  animUserIco2.SetTrigger("idle");
                  animUserIco1.SetTrigger("idle");
                  time1.SetTrigger("off");
                  time2.SetTrigger("off");
            }
            // Every fishka's aim arrow and selection is cleared on each turn change, so no
            // leftover selection carries into the next turn.
            foreach (id_stream go in gos)
            {
                  if (go.GetComponent<fishka>() != null)
                  {
                        go.GetComponent<fishka>().arrow.SetActive(false);
                        go.GetComponent<fishka>().selected = false;
                  }
            }
      }
      /// <summary>
      /// Starts a shot: mt.kick lets Update mark the turn as in motion once bodies move, and
      /// countkick feeds the check in SetGoal that a goal needs more than one kick.
      /// </summary>
      public void Kick()
      {
               // Plays one random clip from sound_kick at volume 0.3, and nothing when the array
               // is empty.
               if(sound_kick.Length>0)
               AudioSource.PlayClipAtPoint(sound_kick[Random.Range(0,sound_kick.Length)],Vector3.zero,0.3f);

            mt.kick = true;
            if (mt.player == mt.eplayer.player1)
            {
                  time1.SetTrigger("off");
            }
            if (mt.player == mt.eplayer.player2)
            {
                  time2.SetTrigger("off");
            }
            mt.countkick++;
            // Turns every piece's Animator back on and clears its "mega" flag.
            foreach (id_stream go in gos)
            {
                  go.GetComponent<Animator>().enabled = true;
                  go.GetComponent<Animator>().SetBool("mega", false);
            }
      }

      /// <summary>
      /// Hands the turn to the other side without waiting for bodies to stop; a player of none
      /// stays none. It resets the kick, motion and velocity flags and restarts the turn deadline.
      /// </summary>
      public void Turn()
      {
            if (debug != null)
            {
                  lock (debug)
                  {
                        debug.text += "Получен переход из сети \n";
                  }
            }
            if (mt.player == mt.eplayer.player1)
                  mt.player = mt.eplayer.player2;
            else
            if (mt.player == mt.eplayer.player2)
                  mt.player = mt.eplayer.player1;
            mt.mscript.setAnimUserState(mt.player);
            mt.kick = false;
            mt.motion = false;
            mt.findVel = false;
            timeTurn = Time.time + 30f;
      }
      /// <summary>
      /// Moves piece to the first point on a 0.2-unit grid, with X from -7.5 to 7.5 (or reversed
      /// for right) and Y from 2 down to -3.4, that lies at least 2.4 units from every body,
      /// including the piece's own current spot.
      /// </summary>
      public void SetToPosFree(GameObject piece, bool left, bool right)
      {
            // Collects every id_stream body that has a Rigidbody2D as an obstacle;
            // Vector2.Distance below ignores z.
            List<Rigidbody2D> rbs = new List<Rigidbody2D>();
            foreach (id_stream g in gos)
            {
                  if (g.GetComponent<Rigidbody2D>())
                        rbs.Add(g.GetComponent<Rigidbody2D>());
            }
            if (left)
            {
                  for (float X = -7.5f; X < 7.5f; X += 0.2f)
                  {
                        for (float Y = 2; Y > -3.4f; Y -= 0.2f)
                        {
                              Vector2 newPos = new Vector2(X, Y);
                              bool occupied = false;
                              foreach (Rigidbody2D g in rbs)
                              {
                                    if (Vector2.Distance(g.transform.localPosition, new Vector3(X, Y, piece.transform.localPosition.z)) < 2.4f)
                                    {
                                          occupied = true;
                                    }
                              }
                              // break only leaves the Y loop and the X scan goes on, but
                              // isAnimCheck, once set, blocks any later assignment, so the first
                              // free point found is kept.
                              if (!occupied)
                              {
                                    // The target is stored, the teleport animation triggered, and
                                    // the move both recorded in teleportPositions and sent through
                                    // streaming.
                                    fishka f = piece.GetComponent<fishka>();
                                    if (!f.isAnimCheck)
                                    {
                                          f.isAnimCheck = true;
                                          f.newPos = newPos;
                                          piece.GetComponent<Animator>().SetTrigger("on");
                                          teleportPositions.Add(newPos);
                                          streaming.AddActionTeleport(f.id, newPos);
                                    }
                                    break;
                              }
                        }
                  }
            }
            // When left and right are both true, the left pass has already set isAnimCheck, so the
            // right pass moves nothing.
            if (right)
            {
                  for (float X = 7.5f; X > -7.5f; X -= 0.2f)
                  {
                        for (float Y = 2; Y > -3.4f; Y -= 0.2f)
                        {
                              Vector2 newPos = new Vector2(X, Y);
                              bool occupied = false;
                              foreach (Rigidbody2D g in rbs)
                              {
                                    if (Vector2.Distance(g.transform.localPosition, new Vector3(X, Y, piece.transform.localPosition.z)) < 2.4f)
                                    {
                                          occupied = true;
                                    }
                              }
                              if (!occupied)
                              {
                                    fishka f = piece.GetComponent<fishka>();
                                    if (!f.isAnimCheck)
                                    {
                                          f.isAnimCheck = true;
                                          f.newPos = newPos;
                                          piece.GetComponent<Animator>().SetTrigger("on");
                                          teleportPositions.Add(newPos);
                                          streaming.AddActionTeleport(f.id, newPos);
                                    }
                                    break;
                              }
                        }
                  }
            }
      }

      void Update()
      {
            Cplayer = mt.player;
            NormalMode = mt.mode;
            ForceMode = mt.fmode;

            if(maxgoal != mt.maxGoals)
            {
                  maxgoal = mt.maxGoals;
                  info.text = maxgoal.ToString();
            }

            // findVel is recomputed from scratch each frame: it becomes true if any body moves
            // faster than 0.005 on either axis.
            mt.findVel = false;
            bool pieceAnimating = false;
            if (mt.player != mt.eplayer.none)
            {

                  foreach (id_stream g in gos)
                  {
                        Vector2 v = g.GetComponent<Rigidbody2D>().velocity;
                        float vx = v.x;
                        if (vx < 0) vx *= -1;
                        float vy = v.y;
                        if (vy < 0) vy *= -1;
                        if (vx > 0.005f || vy > 0.005f)
                        {
                              mt.findVel = true;
                              // motion is set only after a kick, so pieces that move before a shot
                              // do not make the turn end.
                              if (mt.kick)
                                    mt.motion = true;
                        }
                        if (vx < noiseGate && vy < noiseGate)
                        {
                              g.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                              g.GetComponent<Rigidbody2D>().angularVelocity = 0;
                        }
                  }

                  // Any fishka with inIsAnim set holds back the end of the turn as well.
                  foreach (fishka go in fos)
                  {
                        if (go.inIsAnim)
                              pieceAnimating = true;
                  }
            }

            // A turn ends when everything has stopped after motion began, with no goal, teleport
            // or piece animation pending.
            if (!mt.findVel && mt.motion && !goal && teleportPositions.Count == 0 && !pieceAnimating)
            {
                  // This block switches the turn only on player1's turn, with AI active, or in
                  // two-player mode.
                  if (mt.player == mt.eplayer.player1 || mt.AI || mt.mode == gameModes.emodes.twoplayers)
                  {
                        mt.eplayer endedPlayer = mt.player;
                        mt.motion = false;
                        mt.kick = false;
                        if (mt.player != mt.eplayer.none)
                        {
                              if (mt.player == mt.eplayer.player1)
                                    mt.player = mt.eplayer.player2;
                              else
                              if (mt.player == mt.eplayer.player2)
                                    mt.player = mt.eplayer.player1;
                              // Only a finished player1 turn is sent through streaming, naming the
                              // side that now moves.
                              if (endedPlayer == mt.eplayer.player1)
                              {
                                    streaming.AddActionEndTurn(mt.player);
                              }
                        }
                        setAnimUserState(mt.player);
                  }
            }
            score.text = mt.scoreP1 + ":" + mt.scoreP2;

            // The 30-second timeout applies only while the field is still, and only for the sides
            // this check lists; timer.Turn handles an expired turn.
            if (!mt.findVel && !goal && teleportPositions.Count == 0 && !pieceAnimating)
            {
                  if (mt.player == mt.eplayer.player1 || mt.mode == gameModes.emodes.ai || mt.mode == gameModes.emodes.twoplayers || mt.AI)
                  {
                        if (Time.time >= timeTurn)
                        {
                              GetComponent<timer>().Turn();
                        }
                  }
            }

            // Keeps the hint counter text in step with mt.numHints while the count is below the
            // unlimited threshold.
            if(b_pricel_num.text != mt.numHints.ToString() && mt.numHints<10000)
            {
            b_pricel_num.text = mt.numHints.ToString();
            }

            // With 10000 or more hints, hints switch on once and for the rest of the game: isHint
            // blocks this block from running again, and player1's pieces show the hint circle.
            if(!mt.isHint && mt.numHints>= 10000)
            {
            b_pricel_num.text="unlim";
            mt.isHint = true;
                  foreach(fishka go in fos)
                  {
                       if(go.player==mt.eplayer.player1)
                       {
                        if(go.noramlCircle!=null && go.hintCircle!=null)
                        go.circle.GetComponent<SpriteRenderer>().sprite = go.hintCircle;

                       }
                  }
            }

            // A click is ignored while mt.cliclLock is set; otherwise it is cast from the
            // pointer's world position and every collider hit is handled.
            if (Input.GetMouseButtonDown(0))
            {
                  if(!mt.cliclLock)
                  {

                        RaycastHit2D[] hits = Physics2D.RaycastAll(Camera.main.ScreenToWorldPoint(Input.mousePosition), Vector3.forward);

                        foreach (RaycastHit2D hit in hits)
                        {
                              if (hit.collider != null)
                              {

                                    if (hit.collider.gameObject == b_pricel)
                                    {
                                          // A hint is used only when none is active and at least
                                          // one is left; otherwise the button plays its error
                                          // animation, and with none left the InAppInGame resource
                                          // is loaded and spawned.
                                          if (!mt.isHint && mt.numHints > 0)
                                          {
                                    mt.RemoveHints(1);
                                    mt.isHint = true;
                                    b_pricel_num.text = mt.numHints.ToString();
                                    b_pricel.GetComponent<Animator>().SetTrigger("push");
                                    foreach(fishka go in fos)
                                    {
                                    if(go.player==mt.eplayer.player1)
                                    {
                                    if(go.noramlCircle!=null && go.hintCircle!=null)
                                    go.circle.GetComponent<SpriteRenderer>().sprite = go.hintCircle;
                                    }
                                    }

                                          }
                                          else
                                          {
                                                b_pricel.GetComponent<Animator>().SetTrigger("error");
                                                if (mt.numHints <= 0)
                                                {
                                                      Instantiate(Resources.Load("InAppInGame"), Vector2.zero, Quaternion.identity);
                                                }
                                          }
                                    }

                                    // Tapping a player's info area fills the chat user panel with
                                    // that user's name and id and opens it.
                                    if (hit.collider.gameObject == userInfoPlayer2)
                                    {
                                          userInfo.NameUser.text = mt.user2.name;
                                          userInfo.login = mt.user2.id;
                                          userInfo.SetUserInfo();
                                          userInfo.GetComponent<Animator>().SetTrigger("chat");
                                    }
                                    if (hit.collider.gameObject == userInfoPlayer1)
                                    {
                                          userInfo.NameUser.text = mt.user1.name;
                                          userInfo.login = mt.user1.id;
                                          userInfo.SetUserInfo();
                                          userInfo.GetComponent<Animator>().SetTrigger("chat");
                                    }
                              }
                        }      
                  }
            }
            // Opponent icon follows mt.user2.ico each frame and falls back to defSp while it is
            // null.
            if(mt.user2.ico !=null)
            {
                  userIco2.sprite = mt.user2.ico;
            }
            else
            {
                  userIco2.sprite=defSp;
            }

      }

      /// <summary>
      /// player is the side credited with the goal, and the other side kicks off next. With one
      /// kick or fewer it counts as a foul: no score is added and the foul animation plays, but the
      /// experience bonus and the kickoff change still apply.
      /// </summary>
      public void SetGoal(mt.eplayer player, bool send)
      {
            // Setting player to none and clearing motion stops turn handling and the timer until
            // ExitGoal.
            goal = true;
            mt.player = mt.eplayer.none;
            mt.motion = false;
            if (player == mt.eplayer.player1)
            {
                  if (mt.countkick > 1)
                  {
                        mt.scoreP1 += 1;
							mt.AddGoals();
                        // Turning the effect off and then on re-enables it, so it plays again even
                        // if it was still active.
                        FXGoal2.SetActive(false);
                        FXGoal2.SetActive(true);
                  }
                  p2 = true;
                  AnimFXGoal2.SetTrigger("on");
					mt.AddExp(10);
				    shake.SetTrigger("vorota2");
            }
            if (player == mt.eplayer.player2)
            {
                  if (mt.countkick > 1)
                  {
                        mt.scoreP2 += 1;
                        FXGoal1.SetActive(false);
                        FXGoal1.SetActive(true);
                  }
                  p1 = true;
                  AnimFXGoal1.SetTrigger("on");
					mt.AddExp(2);
                  shake.SetTrigger("vorota1");
            }
            // When send is true, the side getting the kickoff and its current score are reported
            // through streaming.
            if (send && p1)
            {
                  streaming.AddActionGoal(mt.eplayer.player1, mt.scoreP1);
            }
            if (send && p2)
            {
                  streaming.AddActionGoal(mt.eplayer.player2, mt.scoreP2);
            }
            mt.sP1 = mt.scoreP1;
            mt.sP2 = mt.scoreP2;
            if (mt.countkick > 1)
            {
                  AnimGoal.SetTrigger("on");
            }
            else
            {
                  AnimFoul.SetTrigger("on");
            }
            // Timeline after a goal: at 3 s bodies stop and pieces start their 0.45 s glide, at
            // 3.45 s, once that glide ends, the ball animates back, and at 4 s ExitGoal resets
            // positions.
            Invoke("SetAnimPos", 3);
            Invoke("SetBallPos", 3.45f);
            Invoke("ExitGoal", 4f);
      }
      public void SetBallPos()
      {
            ball.GetComponent<Animator>().SetTrigger("on");
      }
      /// <summary>
      /// Stops every body and, for each piece other than the one with id "ball", records its
      /// position as endPos and starts its position animation, lasting 0.45 seconds.
      /// </summary>
      public void SetAnimPos()
      {
            foreach (id_stream go in gos)
            {
                  go.GetComponent<Rigidbody2D>().velocity = Vector2.zero;
                  if (go.id != "ball")
                  {
                        go.endPos = go.transform.localPosition;
                        go.animPos = true;
                        go.timePos = Time.time + 0.45f;
                  }
            }
      }

      /// <summary>
      /// Every piece returns to its stored position and the kickoff side from SetGoal gets the
      /// turn. If p1 and p2 were both set, p2 is checked last and wins.
      /// </summary>
      public void ExitGoal()
      {
            goal = false;
            mt.countkick = 0;
            foreach (id_stream go in gos)
            {
                  go.ResetPosition();
            }
			if(p1)
                  mt.player = mt.eplayer.player1;
            if (p2)
                  mt.player = mt.eplayer.player2;
            setAnimUserState(mt.player);

            // The game ends once either score reaches mt.maxGoals; winning without conceding also
            // counts toward AddFWins.
            if (mt.scoreP1 >= mt.maxGoals || mt.scoreP2 >= mt.maxGoals)
            {
                  if(sound_end_round!=null)
                        AudioSource.PlayClipAtPoint(sound_end_round,Vector3.zero,0.3f);

                  if (mt.scoreP1 >= mt.maxGoals && mt.scoreP2 == 0)
                  {
                        mt.AddFWins();
                  }
                  mt.AddCountGames();
                  // The winner gets 15 XP, a win and, outside champ mode, twice the bid back. A
                  // loss gives 5 XP. For example, with a bid of 100, taken when the game started,
                  // a win pays 200.
                  if (mt.scoreP1 >= mt.maxGoals)
                  {
                        mt.AddExp(15);
                        mt.AddWins();
						if(mt.fmode!=gameModes.emodes.champ)
							mt.AddMoney(mt.bid + mt.bid);

                        EndLevel.gameObject.SetActive(true);
                        EndLevel.SetWinner();
						// When the game began as blitz but now runs in ai mode, the end screen
						// also gets UserLeft.
						if(mt.fmode==gameModes.emodes.blitz && mt.mode==gameModes.emodes.ai)
						EndLevel.UserLeft();
                  }
                  if (mt.scoreP2 >= mt.maxGoals)
                  {
                        mt.AddExp(5);
                        EndLevel.gameObject.SetActive(true);
                        EndLevel.SetLoser();
                  }
                  // Championship modes leave the room and stop streaming when the game ends.
                  if (mt.mode == gameModes.emodes.champ || mt.fmode == gameModes.emodes.champ)
                  {
                        fox.LeftRoom();
                        GetComponent<streaming>().Stopet();
					}
                  if (mt.mode == gameModes.emodes.worlchamp || mt.fmode == gameModes.emodes.worlchamp)
                  {
                        fox.LeftRoom();
                        GetComponent<streaming>().Stopet();
                  }
                  
                  // The side holding the kickoff is saved for a rematch in Revans before play is
                  // set to none.
                  mt.revPlayer = mt.player;
                  mt.player = mt.eplayer.none;
                  setAnimUserState(mt.player);
                  endgame = true;
                  GetComponent<AI>().enabled = false;
                  // Restores the starting mode and switches the AI off, so a rematch begins in the
                  // mode the game was started in.
                  mt.mode = mt.fmode;
                  mt.AI = false;
                  streaming.connectionTime = Time.time + 30;
            }
            p1 = false;
            p2 = false;
            mt.kick = false;
      }
      /// <summary>
      /// Fills in the opponent's card once their data arrives, then updates the lobby or match
      /// screen that fits the mode.
      /// </summary>
      public void SetIco2()
      {
            if(mt.user2.ico !=null)
            userIco2.sprite = mt.user2.ico;
            if(mt.user2.name!=string.Empty)
            userName2.text = mt.user2.name;
            userLevel2.text = mt.user2.level.ToString();
            if (mt.mode == gameModes.emodes.blitz || mt.mode == gameModes.emodes.friend 
                  || mt.fmode == gameModes.emodes.blitz || mt.fmode == gameModes.emodes.friend 
                  || mt.mode == gameModes.emodes.worlchamp || mt.fmode == gameModes.emodes.worlchamp)
            {
                  lobb.SetUser();
            }
            // Bid modes open their bids panel after a 2-second delay, through Invoke.
            if(mt.mode == gameModes.emodes.blitzBids)
            {
                  Invoke("SetBlitzBids",2);
                  lobb.SetUser();
            }
            if(mt.mode == gameModes.emodes.worlchampBids)
            {
                  Invoke("SetChampBids",2);
                  lobb.SetUser();
            }
            if (mt.mode == gameModes.emodes.champ || mt.fmode == gameModes.emodes.champ)
            {
                  matc.SetUser();
            }
      }

      /// <summary>
      /// Checks the mode again because it runs 2 seconds after being scheduled, and by then the
      /// mode may have changed.
      /// </summary>
      void SetChampBids()
      {
             if (mt.mode == gameModes.emodes.worlchampBids)
             {
                  champbids.gameObject.SetActive(true);
                  if(mt.user1.ico !=null)
                        champbids.photo1.sprite=mt.user1.ico;
                  if(mt.user2.ico !=null)
                        champbids.photo2.sprite=mt.user2.ico;
                  champbids.level1.text = mt.user1.level.ToString();
                  champbids.level2.text = mt.user2.level.ToString();
             }
      }

      void SetBlitzBids()
      {
            if(mt.mode == gameModes.emodes.blitzBids)
            {
                  bids.gameObject.SetActive(true);
                  if(mt.user1.ico !=null)
                     bids.photo1.sprite=mt.user1.ico;
                  if(mt.user2.ico !=null)
                  bids.photo2.sprite=mt.user2.ico;
                  bids.level1.text = mt.user1.level.ToString();
                  bids.level2.text = mt.user2.level.ToString();
            }
      }
	/// <summary>
	/// Gives player2's pieces an easy skin that differs from the player's skin index when it can.
	/// With five easy skins and both indices 4, 4+1 is not below 5, so the opponent gets 3; with
	/// one skin the two stay the same.
	/// </summary>
	public void AITWO()
      {
            MSD m = FindObjectOfType<MSD>().GetComponent<MSD>();
            int playerSkin = PlayerPrefs.GetInt("num_skin");
            int opponentSkin = Random.Range(0, m.Easy.Length);
            if (playerSkin == opponentSkin)
            {
                  if (opponentSkin+1<m.Easy.Length)
                  {
                        opponentSkin++;
                  }else if(opponentSkin-1>=0)
                  {
                        opponentSkin--;
                  }
                  
            }
            // Random formation 0 to 6, applied mirrored to player2's pieces only in AI mode.
            int formation = Random.Range(0,7);
            mini_skin2.SetSkin(manager_skin.etype.easy.ToString(), opponentSkin);
            foreach (id_stream go in gos)
            {
                  if (go.GetComponent<fishka>() != null)
                        if (go.GetComponent<fishka>().player == mt.eplayer.player2)
                        {
                              go.GetComponent<manager_skin>().SetSkin(manager_skin.etype.easy, opponentSkin, 0);       
                              if(mt.mode == gameModes.emodes.ai)
                              go.GetComponent<manager_position>().SetReverPos(formation);
                        }
            }
      }
	/// <summary>
	/// Leaves the network room whenever the application is paused.
	/// </summary>
	void OnApplicationPause(bool pauseStatus){
		if (pauseStatus) {
			fox.LeftRoom ();
		}
	}
}
