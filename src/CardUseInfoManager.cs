using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class CardUseInfoManager : NetworkBehaviour
{
    private Image background;

    // Start is called before the first frame update
    void Start()
    {
        background = this.GetComponent<Image>();
        // Starts fully transparent. Only the colour changes; the Image stays enabled.
        background.color = Color.clear;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
