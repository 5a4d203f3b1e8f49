/*
 * Plays Player2's turn automatically. Each frame, Update checks that the game has started, that it
 * is Player2's turn and that no turn routine is running, then starts one coroutine. That coroutine
 * plays affordable hand cards from the most to the least expensive, runs the attack phase, and
 * waits on phaseOnAttack before clearing phaseOnHand. phaseOnHand is cleared only at the very end,
 * so if the turn is still Player2's, Update starts the routine again on a later frame. Every
 * attack targets the first living card on the opponent's battle panel and then waits until the
 * attacking card reports Idle.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Core;
using UnityEngine;

namespace Assets.Core
{
    public class AIManager : MonoBehaviour
    {
        private PlayerManager player;
        /// <summary>
        /// True from the moment Update starts the turn coroutine until its last step, so a second
        /// coroutine is never started meanwhile.
        /// </summary>
        bool phaseOnHand = false;
        /// <summary>
        /// Set and cleared by onCardCanAttack; the turn coroutine waits on it before finishing.
        /// </summary>
        bool phaseOnAttack = false;
        void Start()
        {
            player = GetComponent<PlayerManager>();
        }

        void Update()
        {
            if (TurnManager.Instance != null
                && TurnManager.Instance.isGameStart.Value
                && TurnManager.Instance.PlayerTurn.Value == PlayerNet.Player2
                && !phaseOnHand
                )
            {
                phaseOnHand = true;
                StartCoroutine(onHandPutBattle());
            }
        }

        IEnumerator<object> onHandPutBattle()
        {
            var player_cards = player.HandPanel.GetComponentsInChildren<CardManager>();
            // Costs 2, 5, 3 become 5, 3, 2, so the costliest cards get the first claim on mana.
            player_cards = player_cards.OrderByDescending(c => c.card.manaCost).ToArray();

            yield return new WaitForSeconds(1);
            foreach (var card in player_cards)
            {
                // Mana.Value is read again for each card rather than once before the loop.
                if (card.card.manaCost <= player.Mana.Value)
                {
                    yield return new WaitForSeconds(0.5f);
                    // Equip cards reach onUseEquip, which has no body, so they stay in hand.
                    switch (card.type)
                    {
                        case CardType.Creature:
                            onPutCard(card);
                            break;
                        case CardType.Spell:
                            onUseSpell(card);
                            break;
                        case CardType.Equip:
                            onUseEquip(card);
                            break;
                    }
                }
            }

            yield return new WaitForSeconds(1);

            // Unity runs a yielded IEnumerator as a nested coroutine to its end before continuing
            // here.
            yield return onCardCanAttack();
            yield return new WaitWhile(() => phaseOnAttack);
            yield return new WaitForSeconds(0.3f);
            phaseOnHand = false;
        }

        
        void onUseEquip(CardManager card)
        {
        }

        void onUseSpell(CardManager card)
        {
            // Targeted spells start a separate coroutine that this turn routine does not wait for.
            if (card.card.NeedTarget)
            {
                StartCoroutine(onCardCanSpell(card));
            }
            else
            {
                card.net.TrySetParent(player.BattlePanel, false);
                card.onSummondServerRpc(0);
            }
        }

        void onPutCard(CardManager card)
        {
            card.net.TrySetParent(player.BattlePanel, false);
            card.onSummondServerRpc(0);
        }

        IEnumerator<object> onCardCanSpell(CardManager card)
        {

            //Се.. чужие карты на столе
            var enemy_cards = TurnManager.Instance.player.BattlePanel.GetComponentsInChildren<CardManager>();

            // Only one target is used: the loop breaks after the first enemy card that is not
            // dead.
            for(int i =0;i < enemy_cards.Length;i++)
            {
                var card_enemy=enemy_cards[i];
                yield return new WaitForSeconds(0.1f);
                if(card_enemy.isDead.Value) continue;

                card.onAttack(card_enemy.NetworkObjectId);
                yield return new WaitWhile(() => !card.Idle);
                break;
            }

            yield return new WaitForSeconds(1f);
        }

        IEnumerator<object> onCardCanAttack()
        {
            phaseOnAttack = true;
            yield return new WaitForSeconds(0.1f);

            //находим все свои карты на столе
            var player_cards = player.BattlePanel.GetComponentsInChildren<CardManager>();

            foreach (var card in player_cards)
            {
                yield return new WaitForSeconds(0.1f);
                // Only creatures whose canAttack flag is still set take part in the attack.
                if (card.type != CardType.Creature || !card.canAttack.Value) continue;

                //Слева направо.. атакуем
                //Се.. чужие карты на столе
                var enemy_cards = TurnManager.Instance.player.BattlePanel.GetComponentsInChildren<CardManager>();

                for(int i =0;i < enemy_cards.Length;i++)
                {
                    var card_enemy=enemy_cards[i];
                    yield return new WaitForSeconds(0.1f);
                    if(card_enemy.isDead.Value) continue;

                    //AI не будем атаковать, если у него 1 карта
                    //и если ему урон get=POW
                    //вражеской карты.
                    //Просто без толку будет..
                    if (player_cards.Length == 1 && card.card.attack < card_enemy.card.health)
                        continue;

                    card.onAttack(card_enemy.NetworkObjectId);
                    yield return new WaitWhile(() => !card.Idle);
                    break;

                }

                yield return new WaitForSeconds(0.5f);

                // A card that still has canAttack set at this point may attack the opponent
                // directly, but only if no living enemy card is left.
                if (!card.canAttack.Value) continue;
                // The panel is read again so that cards lost in the fights above are counted.
                enemy_cards = TurnManager.Instance.player.BattlePanel.GetComponentsInChildren<CardManager>();
                bool all_dead = false;
                int dead_count = 0;
                for(int i = 0;i < enemy_cards.Length;i++)
                {
                    if (enemy_cards[i].isDead.Value) dead_count++;
                }

                // With an empty panel, dead_count and Length are both 0, so all_dead is set here
                // as well.
                if (dead_count == enemy_cards.Length) all_dead = true;


                //Вражеские карты кончились, атакуем игрока
                if (all_dead || enemy_cards.Length == 0)
                {
                    // The attack target is the PlayerTargetManager found under the opposing player
                    // object.
                    var enemy_target = TurnManager.Instance.player.GetComponentInChildren<PlayerTargetManager>();
                    card.onPlayerAttack(enemy_target.NetworkObjectId);
                    yield return new WaitWhile(() => !card.Idle);
                }

            }
            yield return new WaitForSeconds(0.5f);
            phaseOnAttack = false;
        }
    }
}
