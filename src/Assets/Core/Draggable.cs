/*
 * Drags a networked card around the UI. While the card follows the pointer, a blank placeholder of
 * the card's size holds its slot in the layout and slides to match the card's horizontal position.
 * On release the card takes the placeholder's index locally. The destination parent's id goes to
 * the server, which relays it to all clients, and only the host reparents the network object.
 */
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Assets.Core
{
    public class Draggable : NetworkBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public Transform parentToReturnTo = null;
        public Transform placeHolderParent = null;
        GameObject placeHolder = null;

        private CardManager card;

        public void Start()
        {
            card = GetComponent<CardManager>();
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            Debug.Log("[OnBeginDrag]");

            // The placeholder copies the card's preferred size with no flex, so the layout keeps
            // the gap the card left.
            placeHolder = new GameObject();
            placeHolder.transform.SetParent(this.transform.parent);

            LayoutElement leplaceHolder = placeHolder.AddComponent<LayoutElement>();
            leplaceHolder.preferredWidth = this.GetComponent<LayoutElement>().preferredWidth;
            leplaceHolder.preferredHeight = this.GetComponent<LayoutElement>().preferredHeight;
            leplaceHolder.flexibleWidth = 0;
            leplaceHolder.flexibleHeight = 0;

            placeHolder.transform.SetSiblingIndex(this.transform.GetSiblingIndex());

            parentToReturnTo = this.transform.parent;
            placeHolderParent = parentToReturnTo;

            // Reparenting to the grandparent lifts the card out of its layout group so it can move
            // freely.
            card.net.TrySetParent(this.transform.parent.parent,false);

            // Turning off raycast blocking lets pointer events reach objects under the dragged
            // card.
            GetComponent<CanvasGroup>().blocksRaycasts = false;

        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 position = Camera.main.ScreenToWorldPoint(eventData.position);
            this.transform.position = position;

            // placeHolderParent is public, so the placeholder is moved whenever it no longer
            // matches.
            if (placeHolder.transform.parent != placeHolderParent)
            {
                placeHolder.transform.SetParent(placeHolderParent);
            }

            int newSiblingIndex = placeHolderParent.childCount;

            for (int i = 0; i < placeHolderParent.childCount; i++)
            {
                // The first child to the right of the card sets the index, and if there is none
                // the placeholder goes last. If the placeholder already sits before that child,
                // removing it shifts the indices down by one: placeholder at 1 and child at 3
                // gives 2.
                if (this.transform.position.x < placeHolderParent.GetChild(i).position.x)
                {
                    newSiblingIndex = i;

                    if (placeHolder.transform.GetSiblingIndex() < newSiblingIndex)
                    {
                        newSiblingIndex--;
                    }

                    break;
                }
            }

            placeHolder.transform.SetSiblingIndex(newSiblingIndex);

        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // parentToReturnTo must carry a NetworkObject, because its id is what gets sent.
            OnEndDragServerRpc(parentToReturnTo.GetComponent<NetworkObject>().NetworkObjectId);

            this.transform.SetSiblingIndex(placeHolder.transform.GetSiblingIndex());

            GetComponent<CanvasGroup>().blocksRaycasts = true;

            Destroy(placeHolder);
        }

        /// <summary>
        /// Any client may call this, not only the owner; it only relays the id to every client.
        /// </summary>
        [ServerRpc(RequireOwnership = false)]
        public void OnEndDragServerRpc(ulong destine_id)
        {
            OnEndDragClientRpc(destine_id);
        }

        [ClientRpc]
        public void OnEndDragClientRpc(ulong destine_id)
        {
            // Every client receives the call, but only the host looks up the destination and
            // reparents the card.
            if (IsHost)
            {
                var network_destine = GetNetworkObject(destine_id);

                if(network_destine != null)
                {
                    parentToReturnTo = network_destine.transform;

                    if (parentToReturnTo != null)
                    {
                        card.net.TrySetParent(parentToReturnTo, false);
                    }
                }
            }
        }
    }
}
