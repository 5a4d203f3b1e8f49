using Assets.Card;
using System.Collections.Generic;
using UnityEngine;

public class CardDraw : CardBase
{
    #region PROPERTIES
    public int draw = 1;
    #endregion

    #region PUBLIC_METHODS
    private void Start()
    {
        StartCoroutine(onExecute());
    }

    //Ejecuta la Carta por servidor y Cliente por aparte
    public override IEnumerator<object> onExecute()
    {
        // The base effect finishes first, then the player draws `draw` cards, one by default.
        yield return StartCoroutine(base.onExecute());

        // Todas las tarjetas se roban despues de ejecutar el efecto
        manager.player.onCardDraw(draw);
        yield return new WaitForSeconds(0.1f);

        Destroy(this.gameObject);
    }
    #endregion

}
