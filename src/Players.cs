/*
 * Resolves the local player and the opponent from the seat stored in GameNetworkManager: Player1
 * owns TurnManager's player and faces its enemy, Player2 the reverse, and any other seat gives
 * null.
 */
using Assets.Core;
using Core;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Players
{
    public static PlayerManager MyPlayer()
    {
        if (GameNetworkManager.Instance.playerNet == PlayerNet.Player1)
        {
            return TurnManager.Instance.player;
        }
        else if (GameNetworkManager.Instance.playerNet == PlayerNet.Player2)
        {
            return TurnManager.Instance.enemy;
        }

        // Reached when the seat is neither Player1 nor Player2.
        return null;
    }
    public static PlayerManager MyEnemy()
    {
        if (GameNetworkManager.Instance.playerNet == PlayerNet.Player1)
        {
            return TurnManager.Instance.enemy;
        }
        else if (GameNetworkManager.Instance.playerNet == PlayerNet.Player2)
        {
            return TurnManager.Instance.player;
        }

        return null;
    }

}
