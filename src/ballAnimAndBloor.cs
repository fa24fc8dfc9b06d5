/*
 * Each frame, derives a speed from the Rigidbody2D velocity and uses it to animate two sprites.
 * The sprites turn toward the direction of travel in short blends. Speed also sets the speed of
 * both Animators and advances a frame index. The second sprite fades in at high speed and out when
 * slow. A fast spin sets isRot, which holds that sprite visible and makes the next turn blend take
 * 0.5 s.
 */
using UnityEngine;


public class ballAnimAndBloor : MonoBehaviour {

    public Sprite[] imgs;
    public SpriteRenderer[] spr;

    public Rigidbody2D rig;
    Vector3 oldPos;
    public int current;
    public float timeToInt;
    public float speed;
    public Animator[] anim;
    public int oldAngle;
    public int oldAngle2;
    float turnEndTime;
    public bool isRot;
    float timeAdded;
    public bool isBloor;
    public float bloorTime;
    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        speed = (Mathf.Abs(rig.velocity.x) + Mathf.Abs(rig.velocity.y))*1.5f;

        Vector2 direction = new Vector2(rig.velocity.x, rig.velocity.y).normalized;
      

        // Turning only happens while moving (speed over 0.1) and spinning under 600°/s. A faster
        // spin leaves the else branch to set isRot.
        if (speed > 0.1f && Mathf.Abs(rig.angularVelocity) < 600)
        {
            int ang = (int)mt.Angle2(Vector2.zero, direction, 1);
            // A new target is taken only after the previous blend ends, and the blend starts from
            // the current z rotation. It lasts 0.03 s, or 0.5 s for the first turn after a fast
            // spin.
            if (ang != oldAngle && Time.time > turnEndTime)
            {
                oldAngle2 = (int)transform.rotation.eulerAngles.z;
               
                oldAngle = ang;

                turnEndTime = Time.time + 0.03f;
                timeAdded = 0.03f;
                if (isRot)
                {
                    isRot = false;
                    turnEndTime = Time.time + 0.5f;
                    timeAdded = 0.5f;
                }
            }
            // Fraction of the turn blend done; it goes past 1 after turnEndTime, and Quaternion.Lerp clamps
            // it at the end.
            var t = 1f - (turnEndTime - Time.time) / (timeAdded);

            spr[0].transform.rotation = Quaternion.Lerp(Quaternion.Euler(0, 0, oldAngle2), Quaternion.Euler(0, 0, oldAngle), t);
            spr[1].transform.rotation = Quaternion.Lerp(Quaternion.Euler(0, 0, oldAngle2), Quaternion.Euler(0, 0, oldAngle), t);
        }
        else
        {
            speed = 0;
            if (Mathf.Abs(rig.angularVelocity) > 600)
            {
                isRot = true;
            }
        }

        // Spins under 50°/s are stopped.
        if (Mathf.Abs(rig.angularVelocity) < 50)
            rig.angularVelocity = 0;

        if (speed > 5)
            speed = 5;
        int l = imgs.Length;
        // Grows by speed/10 per frame, so at speed 5 it passes 1 on the third frame (0.5, 1.0,
        // 1.5). The index advance is therefore frame-rate dependent, and it wraps at imgs.Length.
        timeToInt += speed / 10;
        if (timeToInt > 1)
        {
            current ++;
            timeToInt = 0;
        }
        if (current >= l)
        {
            current = 0;
        }
        anim[0].speed = speed * 2;
        anim[1].speed = speed * 2;
        
        if (speed > 1.5f)
        {
            if(!isBloor)
            bloorTime = Time.time + 0.5f;
            isBloor = true;
        }
        else
        {
            // The sprite fades out only when slow and not after a fast spin; it goes from 255 to 0
            // over 0.1 s. After bloorTime, alpha keeps its last value.
            if(!isRot)
            {
                if (isBloor)
                {
                    bloorTime = Time.time + 0.1f;
                }
                isBloor = false;
            }
        }

        if (isBloor && Time.time <= bloorTime)
        {
            var t = 1f - ((bloorTime - Time.time) / 0.1f);
            var alpha = Mathf.Lerp(0,255,t);
            spr[1].color = new Color32(255,255,255,(byte)alpha);
        }
        if (!isBloor && Time.time <= bloorTime)
        {
            var t = 1f - ((bloorTime - Time.time) / 0.1f);
            var alpha = Mathf.Lerp(255,0, t);
            spr[1].color = new Color32(255, 255, 255, (byte)alpha);
        }




        oldPos = transform.position;
    }
    
}
