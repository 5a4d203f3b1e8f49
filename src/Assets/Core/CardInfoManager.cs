/*
 * Shows and hides a card's focus info panel in response to pointer events, but only once the game
 * has started and only while the sibling CardManager's isInfo is false. Clicking a card in the
 * Battle zone with isFlip set opens the panel. Hovering over one of the player's own cards in the
 * Hand zone with isFlip set opens it, and leaving that card closes it. The drag, down and up
 * handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Core
{
    public class CardInfoManager : MonoBehaviour, IPointerClickHandler, IDragHandler, IPointerDownHandler, IPointerEnterHandler, IPointerUpHandler, IPointerExitHandler
    {
        private CardManager manager;
        // Start is called before the first frame update
        private void Start()
        {
            // Cached once from the same GameObject; every handler below reads isInfo, isFlip,
            // MyCard and zone from it.
            manager = GetComponent<CardManager>();
        }

        public void OnDrag(PointerEventData eventData)
        {
        }

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (TurnManager.Instance.isGameStart.Value)
            {
                if (!manager.isInfo)
                {
                    if (manager.isFlip)
                    {
                        if (manager.zone.Value == CardZone.Battle)
                        {
                            // Unlike hover, the click path does not check MyCard, so Battle-zone
                            // cards of either side open the panel.
                            CardFocusInfoManager.Instance.onCreate(manager);
                        }
                    }
                }
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (TurnManager.Instance.isGameStart.Value)
            {
                if (!manager.isInfo)
                {
                    if (manager.MyCard && manager.isFlip)
                    {
                        if (manager.zone.Value == CardZone.Hand)
                        {
                            CardFocusInfoManager.Instance.onCreate(manager);
                        }
                    }
                }
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (TurnManager.Instance.isGameStart.Value)
            {
                if (!manager.isInfo)
                {
                    if (manager.MyCard && manager.isFlip)
                    {
                        // Exit repeats the enter conditions, so only a panel opened by hovering a
                        // hand card is closed here; if the card has left the Hand zone in between,
                        // onDestroy is not called.
                        if (manager.zone.Value == CardZone.Hand)
                        {
                            CardFocusInfoManager.Instance.onDestroy();
                        }
                    }
                }
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
