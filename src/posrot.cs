/*
 * In play mode and in the editor, overrides this transform every frame according to its flags.
 * Later flags win: rotNo beats rotFix, and isPP replaces posFix's position. A parent transform is
 * needed, as both Awake and Update read it.
 */
using UnityEngine;
using UnityEngine.UI;


[ExecuteInEditMode]
public class posrot : MonoBehaviour {
    public bool posFix;
    public bool rotFix;
    public bool rotNo;
    private Vector3 pos;
    private Vector3 ppos;
    private Quaternion rot;
    public bool isProj;
    public bool isPP;
    private bool instace;
    public float inet = 90f;

    private void Awake()
    {
        pos = transform.localPosition;
        ppos = transform.parent.transform.position;
        rot = transform.rotation;
    }

   
    private void Update() {
        ppos = transform.parent.transform.position;
        if (posFix)
        {
            // Holds the Awake-time localPosition as a world offset from the parent, ignoring the
            // parent's rotation and scale.
            transform.position = ppos + pos;
        }
        if (rotFix)
        {
            transform.rotation = rot;
        }
        if (rotNo)
        {
            transform.rotation =Quaternion.identity;
        }
        if (isProj)
        {
            float tilt = 0f;
            // d is |x|, made negative when x > 0, and tilt is 5.5° per unit; x = 2 gives −11°.
            float d = Vector2.Distance(transform.position, new Vector2(0, transform.position.y));
            if (transform.position.x > 0)
            {
                d *= -1;
            }

            tilt = d * 5.5f;
            transform.rotation =  Quaternion.Euler(0f, 0f, tilt);
        }
        if (isPP)
        {
            float shift = 0f;
            // Uses the distance from the origin on both axes, signed by x. At (3, 4) with inet 90,
            // the shift is −5/90 ≈ −0.056 from the parent's x.
            float distance =  Vector2.Distance(transform.position, Vector2.zero);
            if (transform.position.x > 0)
            {
                distance *= -1;
            }

            shift = distance / inet;
          transform.position  = transform.parent.transform.position + new Vector3(shift,0f);
        }
    }
}
