using Assets.Core;
using Core;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Battle panel of a player: the drop zone for that player's cards.
/// </summary>
public class ZoneBattle : MonoBehaviour, IDropHandler
{
    public PlayerManager player;

    public void OnDrop(PointerEventData eventData)
    {
        if (eventData == null || eventData.pointerDrag == null) return;

        Draggable draggable = eventData.pointerDrag.GetComponent<Draggable>();
        CardManager card = eventData.pointerDrag.GetComponent<CardManager>();

        if (draggable == null || card == null) return;

        // Solo las cartas del propio jugador
        if (card.player == this.player)
            draggable.parentToReturnTo = this.transform;
    }
}
