/*
 * Makes a player object a destination for card targeting. Each frame it copies the origin card
 * selected in TargetManager. When the pointer enters while an origin exists, it registers this
 * object as cardDestine and spawns a target marker as a child. Leaving or releasing the pointer
 * removes the marker, but cardDestine is left set.
 */
using Assets.Core;
using Core;
using Unity.Collections;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Core
{
    public class PlayerTargetManager : NetworkBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler, IPointerUpHandler
    {
        [SerializeField]
        [ReadOnly]
        private GameObject origen;
        private GameObject target;

        public PlayerManager player;

        public float scale = 1;
        public void Start()
        {
        }
        public void Update()
        {
            if (TargetManager.Instance != null)
            {
                // Polled every frame, so OnPointerEnter sees whether a card drag has begun.
                origen = TargetManager.Instance.cardOrigen;
            }
        }

        public void OnDrop(PointerEventData eventData)
        {
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (TargetManager.Instance != null && origen != null)
            {
                TargetManager.Instance.cardDestine = this.gameObject;
                onTargetCreate();
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            onTargetDestroy();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            onTargetDestroy();
        }

        private void onTargetCreate()
        {
            // Repeated enters spawn only one marker.
            if (target == null)
            {
                target = Instantiate(TargetManager.Instance.targetPrefab, this.gameObject.transform);
                // Local offset (10, 50) from the player; scale uses the same value on both axes.
                target.transform.localPosition = new Vector2(10, 50);
                target.transform.localScale = new Vector2(scale, scale);
            }
        }

        private void onTargetDestroy()
        {
            if (target != null)
            {
                // After DestroyImmediate, Unity's null comparison treats target as null, so a
                // later enter creates a fresh marker.
                DestroyImmediate(target, true);
            }
        }
    }
}
