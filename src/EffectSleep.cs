using UnityEngine;

/// <summary>
/// Has no logic of its own. Only its presence on a GameObject can matter.
/// </summary>
public class EffectSleep : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
