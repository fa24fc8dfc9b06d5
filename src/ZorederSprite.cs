/*
 * Each frame, sets the sprite's sorting order from the screen height of a point OffsetY below the
 * transform, plus offset. Higher sprites draw in front; with flip set, lower ones do.
 */
using UnityEngine;

public class ZorederSprite : MonoBehaviour {

   SpriteRenderer sp;
    Camera cam;
    public int offset;
    public bool flip;
    public float OffsetY;
    // Use this for initialization
    void Start () {
        cam = Camera.main;
        sp = gameObject.GetComponent<SpriteRenderer>();
	
	}
	
	// Update is called once per frame
	void Update () {
        if (OffsetY < 0f)
        {
            // A negative OffsetY is made positive, so the point is always below the transform.
            OffsetY *= -1;
        }
        var footPos = new Vector2(transform.position.x, transform.position.y - OffsetY);
        int layer =  (int) cam.WorldToScreenPoint(footPos).y;
        if (flip)
        {
            layer = Screen.height - layer;
        }
        
            sp.sortingOrder = layer + offset;
        
    }
}
