using Assets.Core;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Labels the turn button from the turn state every frame, white "Listo" on the player's turn and
/// gray "Esperando" otherwise.
/// </summary>
public class ButtonPhaseManager : MonoBehaviour
{
    private Text uiText;

    // Start is called before the first frame update
    void Start()
    {
        uiText = GetComponentInChildren<Text>();
    }

    // Update is called once per frame
    void Update()
    {
        if (TurnManager.Instance.MyTurn)
        {
            uiText.color = Color.white;
            uiText.text = "Listo";
        }
        else
        {
            uiText.color = Color.gray;
            uiText.text = "Esperando";
        }
    }
}
