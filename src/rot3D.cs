/*
 * Spins obj each frame to match the Rigidbody2D velocity. The axis lies across the direction of
 * travel, and the rate is (|vx| + |vy|)·coff degrees per second. For example, velocity (1, 2) with
 * coff 150 turns it 450°/s.
 */
using UnityEngine;

public class rot3D : MonoBehaviour {

    private Vector3 old_pos;
    public Rigidbody2D rig;
    Quaternion def;
    public Transform obj;
    public float coff = 150f;
    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
        //обязательно нормирование вектара
        float vx = rig.velocity.x;
        float vy = rig.velocity.y;

        Vector2 direction = new Vector2(vx, vy).normalized;

        float abs_x = vx;
        if (abs_x < 0)
            abs_x *= -1;

        float abs_y = vy;
        if (abs_y < 0)
            abs_y *= -1;

        float shift = (abs_x + abs_y) * coff;



        Vector3 axis = Vector3.Cross(Vector3.up, new Vector3(direction.x, 0, direction.y)) ;

        obj.Rotate(new Vector3(axis.x, axis.z) * 2, shift * Time.deltaTime);
    }
}
