using UnityEngine;

/// <summary>
/// Hides its own object at start when mt.adEnable is false, so ad buttons never show.
/// </summary>
public class adController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if(!mt.adEnable)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
