using Assets.Core;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public class CardTokenManager : MonoBehaviour
{
    public Image logo;
    public TokenType type;
    public int value;
    // Start is called before the first frame update
    void Start()
    {
        // Taken from this object's Image in Start, replacing any value set in the Inspector.
        logo = this.GetComponent<Image>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
