/*
 * Extension helpers for match cards and players. On the server, onCardGenerate creates a networked
 * card from a player's prefab, tags it with the catalogue id, the Deck zone and the owning seat,
 * spawns it to clients and plays the draw sound. The equip helpers raise a card's equip or defense
 * value one point per tenth of a second on the host, Clone turns a card into an enlarged fixed
 * copy, and the two action checks read the shared turn and action state.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Core;
using Core;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class CardExtentions
{
    /// <summary>
    /// Meant to be run as a coroutine; on a client it ends without yielding.
    /// </summary>
    public static IEnumerator<WaitForSeconds> onCardGenerate(this PlayerManager player, CardInfo card)
    {
        if (NetworkManager.Singleton.IsServer)
        {
            var _card = Object.Instantiate(player.card_prefab.GetComponent<CardManager>());
            if (_card != null)
            {
                // Finds the catalogue key by comparing this CardInfo reference with each stored
                // value.
                var entry = CardsManager.Cards.Where(x => x.Value == card).FirstOrDefault();

                _card.cardID.Value = entry.Key;

                if (NetworkManager.Singleton.IsServer)
                {
                    _card.zone.Value = CardZone.Deck;
                }

                if (!player.isEnemy)
                {
                    _card.playerID.Value = PlayerNet.Player1;
                }
                else
                {
                    _card.playerID.Value = PlayerNet.Player2;
                }
                _card.onCardGenerate();

                // Spawn comes after every network value is set, so clients receive the card
                // already filled in.
                _card.GetComponent<NetworkObject>().Spawn();

                SoundManager.Instance.CardDraw();

                yield return new WaitForSeconds(0.1f);
            }
        }
    }
    public static void Clone(this CardManager _card, CardManager _target)
    {
        _card.GetComponent<Draggable>().enabled = false;

        _card.transform.localPosition = new Vector2(0,0);

        _card.transform.localRotation = Quaternion.identity;

        // The copy is enlarged, flipped, taken out of every zone and cannot be dragged; its stats
        // are copied from the target as text.
        _card.ScaleCard = 3f;
        _card.isFlip = true;
        _card.zone.Value = CardZone.none;

        _card.attackText.text = string.Format("{0}", _target.Attack);
        _card.healthText.text = string.Format("{0}", _target.Health);

        _card.onCardClear();
    }
    public static IEnumerator<WaitForSeconds> onCardEquipAttack(this CardManager target, int _attack)
    {
        if (NetworkManager.Singleton.IsHost)
        {
            // Example: _attack 3 raises equip by 3 across about 0.3 s; zero or a negative value
            // leaves it unchanged.
            for (int i = 0; i < _attack; i++)
            {
                target.equip.Value += 1;
                yield return new WaitForSeconds(0.1f);
            }
        }
    }
    public static IEnumerator<WaitForSeconds> onCardEquipDefense(this CardManager target, int _defense)
    {
        if (NetworkManager.Singleton.IsHost)
        {
            for (int i = 0; i < _defense; i++)
            {
                target.defense.Value += 1;
                yield return new WaitForSeconds(0.1f);
            }
        }
    }

    public static bool MyTurnCanAction(this CardManager manager)
    {
        if (
            TurnManager.Instance.MyTurn == true
            && GameActionManager.Instance.MyAction == true
            && manager.isAttacking == false
            && GameActionManager.Instance.inAction == false
            ||
            TurnManager.Instance.MyTurn == true
            && GameActionManager.Instance.MyAction == true
            && manager.isAttacking == false
            && GameActionManager.Instance.inAction == true
            )
        {
            return true;
        }
        else
        {
            return false;
        }
    }
    public static bool NotTurnCanAction(this CardManager manager)
    {
        if (
            TurnManager.Instance.MyTurn == false
            && GameActionManager.Instance.MyAction == true
            && manager.isAttacking == false
            && GameActionManager.Instance.inAction == true
            )
        {
            return true;

        }
        else
        {
            return false;
        }
    }
}
