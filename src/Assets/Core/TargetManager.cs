/*
 * Tracks the local player's chosen source card and target card and mirrors them on the scene's
 * arrow. A source is set first with onCardOrigen, then onCardDestine marks a target and moves the
 * arrow's end. onPlayerAttack or onCardAttack sends the pair on, and the clear methods remove
 * target markers and reset the arrow.
 */
using Assets.Scripts.Core;
using Unity.Netcode;
using UnityEngine;

namespace Assets.Core
{
    /// <summary>
    /// Origin and destination of a card's target, drawn by the scene's arrow.
    /// </summary>
    public class TargetManager : Singleton<TargetManager>
    {
        #region Variables
        public GameObject cardOrigen;
        public GameObject cardDestine;
        public GameObject targetPrefab;

        private ActionTargetManager arrow;
        #endregion

        void Start()
        {
            // Found once at Start. Every later use checks for null, so a scene without an arrow
            // just skips the arrow updates.
            this.arrow = FindObjectOfType<ActionTargetManager>();
        }

        #region Objetivo
        public void onCardOrigen(GameObject card)
        {
            if (card == null) return;

            // Solo cartas del jugador local
            CardManager manager = card.GetComponent<CardManager>();
            if (manager == null || !manager.MyCard) return;

            this.cardOrigen = card;
            if (this.arrow != null) this.arrow.starPoint = card;
        }

        public void onCardDestine(GameObject card)
        {
            // A target needs a source first and cannot be the source itself.
            if (this.cardOrigen == null || card == null || card == this.cardOrigen) return;

            // The previous target's markers are removed before the new target is set.
            this.onCardDestineClear();
            this.cardDestine = card;

            CardManager manager = card.GetComponent<CardManager>();
            if (manager != null) manager.onTargetCreate();

            if (this.arrow != null) this.arrow.endPoint = card;
        }

        public void onCardDestineClear()
        {
            if (this.cardDestine != null)
            {
                // Removes every TargetSpin marker under the old target, at any depth.
                foreach (TargetSpin spin in this.cardDestine.GetComponentsInChildren<TargetSpin>())
                    Destroy(spin.gameObject);
            }

            this.cardDestine = null;
            if (this.arrow != null) this.arrow.endPoint = null;
        }

        public void onTargetClear()
        {
            this.onCardDestineClear();
            this.cardOrigen = null;
            if (this.arrow != null) this.arrow.Clear();
        }
        #endregion

        #region Acciones
        /// <summary>
        /// Sends the target's NetworkObjectId to the source card directly. onCardAttack, by
        /// contrast, needs a CardManager on both cards and goes through the action chain.
        /// </summary>
        public void onPlayerAttack()
        {
            if (this.cardOrigen == null || this.cardDestine == null) return;

            CardManager origen = this.cardOrigen.GetComponent<CardManager>();
            NetworkObject destine = this.cardDestine.GetComponent<NetworkObject>();
            if (origen == null || destine == null) return;

            origen.onPlayerAttack(destine.NetworkObjectId);
        }

        public void onCardAttack()
        {
            if (this.cardOrigen == null || this.cardDestine == null) return;

            CardManager origen = this.cardOrigen.GetComponent<CardManager>();
            CardManager destine = this.cardDestine.GetComponent<CardManager>();
            if (origen == null || destine == null) return;

            GameActionManager.Instance.onCardAction(origen, destine);
        }
        #endregion
    }
}
