/*
 * Deals damage to the target. The target counts as a card when it has a CardManager; otherwise it
 * counts as a player identified by its NetworkObject id. The effect object destroys itself once
 * the damage coroutine finishes.
 */
using Assets.Card;
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

public class CardIgnite : CardBase
{
    #region Variables
    public int damage = 0;
    #endregion

    private void Start()
    {
        StartCoroutine(onExecute());
    }

    //Ejecuta la Carta por servidor y Cliente por aparte
    public override IEnumerator<object> onExecute()
    {
        yield return StartCoroutine(base.onExecute());

        var target = this.target.GetComponent<CardManager>();

        if (target == null)
            yield return StartCoroutine(manager.onPlayerDamage(this.target.GetComponent<NetworkObject>().NetworkObjectId, damage));
        else
            yield return StartCoroutine(manager.onCardDamage(target.NetworkObjectId, damage));

        Destroy(this.gameObject);
    }
}
