/*
 * Drives one entry of the action panel: one card acting on a target. Awake moves the entry 500
 * units to the right. onSet fills the avatars and the side color, then slides the entry to x 0
 * over 0.2 s. onExecute runs as a coroutine: it waits, triggers the attack, and waits until the
 * card is idle. A non-creature card then goes to the graveyard if its target is gone or dead.
 * Finally it asks GameActionManager to remove the entry by ID.
 */
using Assets.Core;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardActionManager : MonoBehaviour
{
    /// <summary>
    /// The key sent back for removal at the end of onExecute. It is not saved by Unity
    /// serialization.
    /// </summary>
    [System.NonSerialized] public int ID;
    public ActionCard action;
    public PlayerNet player;
    public CardManager card;
    public CardManager target;

    public Image background;
    public Image icon;
    public Image avatarOrigen;
    public Image avatarDestine;
    public Color ColorPlayer = new Color(50f / 255f, 115f / 255f, 168f / 255f, 1f);
    public Color ColorEnemy = new Color(1f, 30f / 255f, 30f / 255f, 1f);

    private void Awake()
    {
        // Starts offscreen to the right so onSet can slide it in.
        transform.localPosition = new Vector2(transform.localPosition.x + 500, transform.localPosition.y);
    }

    /// <summary>
    /// The destination avatar comes from this parameter, but onExecute reads the target field, so
    /// that field must also be set.
    /// </summary>
    public void onSet(CardManager target)
    {
        avatarOrigen.sprite = card.card.artwork;
        avatarDestine.sprite = target.card.artwork;
        // Any other player value keeps the current background color.
        switch (player)
        {
            case PlayerNet.Player1:
                background.color = ColorPlayer;
                break;
            case PlayerNet.Player2:
                background.color = ColorEnemy;
                break;
        }

        transform.LeanMoveLocalX(0, 0.2f);
    }

    public IEnumerator<object> onExecute()
    {
        if (card != null)
        {
            Debug.Log($"[onExecute] [id: {ID}] {card.card.name} ");
            // Action Time
            if (card.type == CardType.Creature)
            {
                // Creatures pause 0.5 s before attacking, and other cards pause 0.2 s.
                yield return new WaitForSeconds(0.5f);
            }
            else
            {
                yield return new WaitForSeconds(0.2f);
            }

            card.onAttack(target.NetworkObjectId);

            // Resumes only once the card reports Idle, so the death check below sees the attack's
            // result.
            yield return new WaitWhile(() => card.Idle == false);

            // Creature cards are never sent to the graveyard here, whatever happens to the target.
            if (card.type != CardType.Creature)
            {
                // Is Dead
                if (target == null
                    || (target != null && target.isDead.Value == true))
                {
                    card.onToGraveyard();

                    yield return null;
                }
            }
        }

        // Also reached when card is null, so the entry is removed either way.
        GameActionManager.Instance.onPanelActionRemoveClientRpc(ID);
        yield break;
    }
}
