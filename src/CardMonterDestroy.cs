/*
 * Destroys the target card when the target has a CardManager; targets without one are left alone.
 * Either way, it then waits a tenth of a second and removes its own effect object.
 */
using Assets.Card;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CardMonterDestroy : CardBase
{
    //Ejecuta la Carta por servidor y Cliente por aparte
    private void Start()
    {
        StartCoroutine(onExecute());
    }
    public override IEnumerator<object> onExecute()
    {
        yield return StartCoroutine(base.onExecute());

        var target = this.target.GetComponent<CardManager>();

        if (target != null)
            target.onDestroy();

        yield return new WaitForSeconds(0.1f);
        Destroy(this.gameObject);
    }
}
