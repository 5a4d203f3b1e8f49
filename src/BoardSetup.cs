/*
 * Mirrors the board for the second player. On start, the local player is taken from the network
 * manager when one exists. If that player is Player2, every assigned board area of both players
 * has its local y negated. Player 1's hand and battle areas are also given a fixed local rotation.
 * Unassigned areas are skipped, and nothing changes after Start.
 */
using UnityEngine;

public class BoardSetup : MonoBehaviour
{
    public PlayerNet player;

    [Header("Player1")]
    public GameObject p1Side;

    public GameObject p1Hand;

    public GameObject p1Battle;

    public GameObject p1Life;

    public GameObject p1Mana;

    public GameObject p1Graveyard;

    [Header("Player2")]

    public GameObject p2Side;

    public GameObject p2Hand;

    public GameObject p2Battle;

    public GameObject p2Life;

    public GameObject p2Mana;

    public GameObject p2Graveyard;

    // Start is called before the first frame update
    void Start()
    {
        if (Assets.Core.GameNetworkManager.Instance != null)
        {
            // When no network manager instance exists, the player value set in the inspector is
            // kept.
            player = Assets.Core.GameNetworkManager.Instance.playerNet;
        }

        // For Player1 the scene layout stays exactly as authored.
        if (player == PlayerNet.Player2)
        {
            if (p1Side != null)
            {
                ToSetY(p1Side);
            }

            if (p1Hand != null)
            {
                ToSetY(p1Hand);
                // This assignment replaces any existing local rotation rather than adding to it,
                // and it runs after the flip.
                p1Hand.transform.localRotation = new Quaternion(0, 0, 150, 0);
            }

            if (p1Battle != null)
            {
                ToSetY(p1Battle);
                p1Battle.transform.localRotation = new Quaternion(0, 0, 150, 0);
            }

            if (p1Life != null)
            {
                ToSetY(p1Life);
            }
            if(p1Mana != null)
            {
                ToSetY(p1Mana);
            }

            if (p1Graveyard != null)
            {
                ToSetY(p1Graveyard);
            }

            if (p2Side != null)
            {
                ToSetY(p2Side);
            }

            if(p2Hand != null)
            {
                ToSetY(p2Hand);
            }

            if(p2Battle != null)
            {
                ToSetY(p2Battle);
            }

            if (p2Life != null)
            {
                ToSetY(p2Life);
            }

            if (p2Mana != null)
            {
                ToSetY(p2Mana);
            }

            if (p2Graveyard != null)
            {
                ToSetY(p2Graveyard);
            }
        }
        
        Debug.Log($"[playerNet] {player}");
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    /// <summary>
    /// Negates the local y by computing y - 2y. A y of 120 becomes 120 - 240 = -120, and 0 stays 0.
    /// Calling it twice restores the original. Because a Vector2 is assigned, z becomes 0.
    /// </summary>
    public void ToSetY(GameObject obj)
    {
        obj.transform.localPosition = new Vector2(obj.transform.localPosition.x, obj.transform.localPosition.y - obj.transform.localPosition.y * 2);
    }
}
