using UnityEngine;

/// <summary>
/// Hides its own object at start when mt.ratemeEnable is false.
/// </summary>
public class RatemeController : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        if(!mt.ratemeEnable)
        {
            gameObject.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
