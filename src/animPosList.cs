/*
 * Lets the user drag items of a vertical list into new slots. Start stacks MyList downward, dist
 * apart. Mouse down picks the item under the cursor. While held, the item follows the cursor y
 * within the list, and the nearest slot becomes newID. Each change of newID rebuilds npos, a list
 * of timed moves that shift the other items by one slot. After release the dragged item glides to
 * its target over speed seconds. MyList order never changes; an item's slot is always recomputed
 * from its position.
 */
using UnityEngine;
using System.Collections.Generic;

public class animPosList : MonoBehaviour {

    public GameObject[] MyList;
    public List<nPos> npos;
    public int selectID;
    public GameObject selectObj;
	public float speed;
    public Vector2 newPos;
    public int newID;
    public bool selected;
    public float timeToId;
    public Vector2 oldPos;
    public float dist = 0.9f;
	// Use this for initialization
	void Start () {
        npos = new List<nPos>();
        int i = 0;
        foreach (GameObject item in MyList)
        {
            item.transform.localPosition = new Vector2(0, -i * dist);
            i++;
        }
	}
	
	// Update is called once per frame
	void Update () {
        var wp = Camera.main.ScreenToWorldPoint(Input.mousePosition);

        if (Input.GetMouseButtonDown(0))
        {
            var hit = Physics2D.Raycast(wp, Vector3.forward);
            if (hit.collider != null)
            {
                int iter = 0;
                foreach (GameObject item in MyList)
                {
                    if (item == hit.collider.gameObject)
                    {
                        selectID = iter;
                        selectObj = item;
                        selected = true;
                    }
                    iter++;
                }
            }
        }
        if (Input.GetMouseButtonUp(0))
        {
            selected = false;
        }

        if (selectObj && !selected)
        {
            // t is the time left until timeToId, so p runs 0→1 over speed seconds; e.g. speed 0.2
            // with 0.05 s left gives p 0.75. Once t is negative the item is no longer moved.
            var t = timeToId - Time.time;
            if (t >= 0)
            {
                var p = 1f - t / speed;
                selectObj.transform.position = Vector2.Lerp(oldPos, newPos, p);
            }
        }


        if (selectObj != null && selected)
        {
            if (wp.y < transform.position.y)
            {

                // Dragging is only followed while the cursor lies between the first slot (this y)
                // and the last slot (y − (Length−1)·dist).
                if (wp.y > transform.position.y - (MyList.Length-1) * dist)
            {
               selectObj.transform.position = new Vector2(transform.position.x,wp.y);
      
    
                    bool updAll = false;
                    for (int w = 0; w <= MyList.Length; w++)
					{
						float Height = transform.position.y - w *dist;
                        // Picks the slot whose centre lies within dist/2 of the cursor; e.g. top y
                        // 0, dist 0.9, cursor −1.0 gives slot 1 at −0.9, inside (−1.45, −0.55).
                        if (Height > wp.y - dist / 2f && Height < wp.y + dist / 2f)
                        {
                            if (newID != w)
                            {
                                updAll = true;
                                npos.Clear();
                            }
                                newID = w;
                            
                            // These are reset on every dragged frame, so the glide after release
                            // starts where the cursor left the item and lasts speed seconds.
                            timeToId = Time.time + speed;
                            oldPos = selectObj.transform.position;
                            newPos = new Vector2(transform.position.x, Height);
                            break;
                        }
                    }

                    // Moves are rebuilt only when the target slot changes; the Clear at 332 drops
                    // unfinished moves, and those items stay wherever they were.
                    if (updAll)
                    {
                        for (int q = 0; q < MyList.Length; q++)
                        {
                         
                            int slot = Mathf.RoundToInt((transform.position.y - MyList[q].transform.position.y) / dist);
                              float Height = transform.position.y - q *dist;
                            print(slot);
                            print(newID);
                            print(string.Empty);
                            
                            // Items at or below the target slot move down one unless already last;
                            // items at or above move up one unless first. An item exactly at newID
                            // meets both tests and gets two moves; the later (upward) one is
                            // processed last each frame, so its position is the one kept.
                            if (slot >= newID && MyList[q]!=selectObj && slot+1 < MyList.Length)
                            {
                                Vector3 oldpos = MyList[q].transform.position;
                                Vector2 newpos = new Vector2(transform.position.x, transform.position.y - (slot + 1) * dist);
                                npos.Add(new nPos(MyList[q], oldpos, newpos,speed));
                            }
                            if (slot <= newID && MyList[q]!=selectObj&&slot-1>=0)
                            {
                                Vector3 oldpos = MyList[q].transform.position;
                                Vector2 newpos = new Vector2(transform.position.x, transform.position.y - (slot - 1) * dist);
                                npos.Add(new nPos(MyList[q], oldpos, newpos, speed));
                            }
                        }
                    }
                }
            }
        }
        // Each move stops on its own once its time is up; the list stays until the next rebuild.
        foreach (nPos item in npos)
        {
            item.Process();
        }
    }

    /// <summary>
    /// One linear move of obj from oldPos to newPos, timed from its creation with the same formula
    /// as the dragged item.
    /// </summary>
    public class nPos
    {
        public GameObject obj;
        public Vector2 oldPos;
        public Vector2 newPos;
        public float timeToId;
        public float speed;
        float timeLeft;
        float progress;

        public nPos(GameObject obj, Vector2 oldPos, Vector2 newPos, float speed)
        {
            this.obj = obj;
            this.oldPos = oldPos;
            this.newPos = newPos;
            timeToId = Time.time + speed;
            this.speed = speed;
        }
        public void Process()
        {
            timeLeft = timeToId - Time.time;
            if (timeLeft >= 0)
            {
                progress = 1f - timeLeft / speed;
                obj.transform.position = Vector2.Lerp(oldPos, newPos, progress);
            }
        }
    }
}
