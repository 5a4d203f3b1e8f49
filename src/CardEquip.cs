/*
 * Equips a target card with the manager card's attack and health values. If a token prefab is set,
 * it first places a small token on the target's token panel showing whichever bonus is positive.
 * It then runs the target's equip coroutines for attack and for defence, waits briefly and
 * destroys itself.
 */
using Assets.Card;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardEquip : CardBase
{
    #region Variables
    private int equip;
    private int defence;
    #endregion

    private void Start()
    {
        equip = manager.card.attack;
        defence = manager.card.health;

        StartCoroutine(onExecute());
    }

    //Ejecuta la Carta por servidor y Cliente por aparte
    public override IEnumerator<object> onExecute()
    {
        yield return StartCoroutine(base.onExecute());

        // With no target, the effect only waits and destroys itself.
        if (target != null)
        {
            CardManager _target = target.GetComponent<CardManager>();

            if (token != null)
            {
                CardTokenManager t = Instantiate(token, _target.panelToken.transform, false);
                t.logo.sprite = manager.card.artwork;
                // The token sits at the centre of the token panel at a quarter of its size.
                t.transform.localPosition = new Vector2(0, 0);
                t.transform.localScale = new Vector2(0.25f, 0.25f);

                // Attack takes precedence. With attack 2 and health 3, the token shows Attack 2,
                // while both equip coroutines below still run.
                if (equip > 0)
                {
                    t.type = TokenType.Attack;
                    t.value = equip;
                }
                else if (defence > 0)
                {
                    t.type = TokenType.Defence;
                    t.value = defence;
                }
            }

            // Volver a tomar el valor de la carta para actualizar los cambios visuales
            equip = manager.card.attack;
            defence = manager.card.health;

            if (equip > 0)
                yield return StartCoroutine(_target.onCardEquipAttack(equip));

            if (defence > 0)
                yield return StartCoroutine(_target.onCardEquipDefense(defence));
        }

        yield return new WaitForSeconds(0.1f);
        Destroy(this.gameObject);
    }
}
