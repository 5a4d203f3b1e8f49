/*
 * Lets a card be the start or end of a targeting gesture and passes the chosen objects to the
 * shared TargetManager singleton. Pressing makes the card the origin if its owner may act and it
 * is either an idle attacker in the battle zone or a summonable card in hand. Hovering over a
 * battle-zone card marks it as the destination, and leaving the card clears that mark. Releasing
 * turns the gesture into a card attack or a player attack, and every release path ends by clearing
 * the targeting state.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Core
{
    public class CardTarget : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
    {
        private CardManager manager;
        // Start is called before the first frame update
        private void Start()
        {
            // Every handler reads this CardManager, so it must be on the same GameObject and Start
            // must have run first.
            manager = GetComponent<CardManager>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (manager.MyTurnCanAction())
            {
                // On the owner's turn a ready battle-zone card is tried as origin first; summoning
                // from hand is checked only when that fails.
                if (manager.canAttack.Value && manager.zone.Value == CardZone.Battle && !manager.isAttacking)
                {
                    TargetManager.Instance.onCardOrigen(gameObject);
                }
                else if(manager.canBeSummond)
                {
                    if (manager.zone.Value == CardZone.Hand && !manager.isAttacking)
                    {
                        TargetManager.Instance.onCardOrigen(gameObject);
                    }
                }
            }
            else if (manager.NotTurnCanAction())
            {
                // Outside its own turn a card can start a gesture only from hand as a summon,
                // never as an attacker.
                if (manager.canBeSummond)
                {
                    if (manager.zone.Value == CardZone.Hand && !manager.isAttacking)
                    {
                        TargetManager.Instance.onCardOrigen(gameObject);
                    }
                }
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Only cards in the battle zone become a destination by hovering, and only while one
            // of the action checks passes.
            if(manager.zone.Value == CardZone.Battle)
            {
                if (manager.MyTurnCanAction())
                {
                    TargetManager.Instance.onCardDestine(gameObject);
                }
                else if(manager.NotTurnCanAction())
                {
                    TargetManager.Instance.onCardDestine(gameObject);
                }
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving a card clears the destination, so a release after moving off it resolves as
            // having no target.
            TargetManager.Instance.onCardDestineClear();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // With no destination the gesture is cancelled and nothing else is resolved.
            if (TargetManager.Instance.cardDestine == null)
            {
                TargetManager.Instance.onTargetClear();
                return;
            }

            if (manager.MyTurnCanAction() || manager.NotTurnCanAction())
            {
                if (manager.zone.Value == CardZone.Hand)
                {
                    // A destination without a CardManager is not a card; for creatures it counts
                    // only when it carries a ZoneBattle.
                    if (TargetManager.Instance.cardDestine.GetComponent<CardManager>() == null)
                    {
                        if (manager.type == CardType.Creature)
                        {
                            ZoneBattle player_zone
                                = TargetManager.Instance.cardDestine.GetComponent<ZoneBattle>();

                            // A direct player attack needs that zone's player alive and the zone
                            // holding no cards, so any card in it blocks the attack.
                            if (player_zone != null && !player_zone.player.isDead.Value && player_zone.GetComponentsInChildren<CardManager>().Length == 0)
                            {
                                TargetManager.Instance.onPlayerAttack();

                                TargetManager.Instance.onTargetClear();
                                return;
                            }
                        }

                        TargetManager.Instance.onTargetClear();
                    }
                    else
                    {
                        // A card that is already attacking cannot begin a second card attack; the
                        // targeting is only cleared.
                        if (!manager.isAttacking)
                        {
                            TargetManager.Instance.onCardAttack();

                            TargetManager.Instance.onTargetClear();
                        }
                        else
                        {
                            TargetManager.Instance.onTargetClear();
                        }
                    }
                    // The hand branch always returns here, so it never reaches the fallback clear
                    // at the end.
                    return;
                }
                else if (manager.zone.Value == CardZone.Battle)
                {
                    if (TargetManager.Instance.cardDestine.GetComponent<CardManager>() == null)
                    {
                        if (manager.type == CardType.Creature)
                        {
                            ZoneBattle player_zone
                               = TargetManager.Instance.cardDestine.GetComponent<ZoneBattle>();

                            if (player_zone != null && !player_zone.player.isDead.Value && player_zone.GetComponentsInChildren<CardManager>().Length == 0)
                            {
                                TargetManager.Instance.onPlayerAttack();

                                TargetManager.Instance.onTargetClear();
                                return;
                            }
                        }
                    }
                    else
                    {
                        // A battle-zone card attacking another card; battle cases left unresolved
                        // fall through to the final clear.
                        if (manager.zone.Value == CardZone.Battle && !manager.isAttacking)
                        {
                            TargetManager.Instance.onCardAttack();

                            TargetManager.Instance.onTargetClear();
                            return;
                        }
                    }
                }
            }

            // Fallback clear for every gesture not resolved above, including when neither action
            // check passes.
            TargetManager.Instance.onTargetClear();
        }
    }
}
