using UnityEngine;

public class champUser : MonoBehaviour
{
    public SpriteRenderer userIco;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Destroys the whole GameObject, not only this component.
    /// </summary>
    void DestroyMe()
    {
        Destroy(this.gameObject);
    }
}
