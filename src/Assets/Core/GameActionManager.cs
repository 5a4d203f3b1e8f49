/*
 * Keeps the chain of card actions aimed at cards, shared by the server and its clients. A request
 * goes from onCardAction through the server RPC to a client RPC, where every instance adds its own
 * entry to the panel and the list. The server then sets PlayerWait and counts answerTime down in
 * Update. When time runs out, onExecuteActions runs the entries newest first, finishing each
 * entry's coroutine before the next, and removes what is left. An entry can also be taken out
 * early by ID through onPanelActionRemoveClientRpc.
 */
using System.Collections;
using System.Collections.Generic;
using Unity.Netcode;
using UnityEngine;

namespace Assets.Core
{
    /// <summary>
    /// The action chain: each card aimed at a card becomes an entry in the action panel. The other
    /// player may answer while PlayerWait; then the entries run newest first.
    /// </summary>
    public class GameActionManager : SingletonNetwork<GameActionManager>
    {
        #region Variables
        [Header("Prefab")]
        public CardActionManager actionPrefab;
        public GameObject actionPanel;

        [Header("Tiempo de respuesta")]
        public float answerTime = 3f;

        /// <summary>
        /// Written only by the server and read by MyAction on every instance.
        /// </summary>
        public NetworkVariable<bool> PlayerWait = new NetworkVariable<bool>(false);

        private List<CardActionManager> actions = new List<CardActionManager>();
        private int actionID;
        private float waitTime;
        private bool isExecuting;

        public bool inAction => this.actions.Count > 0;

        // Derecho del jugador local a actuar ahora
        public bool MyAction
        {
            get
            {
                // While entries are pending, only the player whose turn it is not may act, and
                // only during the answer window. With no entries, the turn player acts.
                if (this.inAction)
                    return this.PlayerWait.Value && !TurnManager.Instance.MyTurn;
                return TurnManager.Instance.MyTurn;
            }
        }
        #endregion

        #region MonoBehaviour
        void Update()
        {
            if (!this.IsServer) return;

            if (this.PlayerWait.Value)
            {
                this.waitTime -= Time.deltaTime;
                if (this.waitTime <= 0)
                {
                    // Clearing PlayerWait first closes the answer window. A chain that is already
                    // running is not started twice, because its loop rereads Count and so takes in
                    // the new entries too.
                    this.PlayerWait.Value = false;
                    // Si la cadena ya se ejecuta, recoge las nuevas entradas
                    if (!this.isExecuting)
                        StartCoroutine(this.onExecuteActions());
                }
            }
        }
        #endregion

        #region Acciones
        public void onCardAction(CardManager card, CardManager target)
        {
            if (card == null || target == null) return;
            // The cards are passed as NetworkObjectIds so that every client resolves its own
            // copies of the two cards.
            this.onCardActionServerRpc(card.NetworkObjectId, target.NetworkObjectId);
        }

        [ServerRpc(RequireOwnership = false)]
        public void onCardActionServerRpc(ulong card_id, ulong target_id)
        {
            this.onCardActionClientRpc(card_id, target_id);
        }

        [ClientRpc]
        public void onCardActionClientRpc(ulong card_id, ulong target_id)
        {
            NetworkObject cardObj = GetNetworkObject(card_id);
            NetworkObject targetObj = GetNetworkObject(target_id);
            if (cardObj == null || targetObj == null) return;

            CardManager card = cardObj.GetComponent<CardManager>();
            CardManager target = targetObj.GetComponent<CardManager>();
            if (card == null || target == null) return;

            CardActionManager entry = Instantiate(this.actionPrefab, this.actionPanel.transform);
            entry.ID = ++this.actionID;
            // A card of any other type keeps the action value copied from the prefab.
            switch (card.type)
            {
                case CardType.Creature:
                    entry.action = ActionCard.Attack;
                    break;
                case CardType.Spell:
                    entry.action = ActionCard.Spell;
                    break;
                case CardType.Equip:
                    entry.action = ActionCard.Equip;
                    break;
            }
            entry.player = card.playerID.Value;
            entry.card = card;
            entry.target = target;
            entry.onSet(target);

            this.actions.Add(entry);

            // Tiempo de respuesta del otro jugador
            if (this.IsServer) this.PlayerWait.Value = true;
            // Every new entry restarts the full answerTime, so an answer also gives the first
            // player time to answer back. Only the server's Update reads waitTime.
            this.waitTime = this.answerTime;
        }

        IEnumerator onExecuteActions()
        {
            this.isExecuting = true;

            // La ultima entrada se ejecuta primero
            while (this.actions.Count > 0)
            {
                // Last in, first out: if A is played and B answers it, B runs before A.
                CardActionManager entry = this.actions[this.actions.Count - 1];

                if (entry != null)
                    yield return StartCoroutine(entry.onExecute());

                // Una entrada que no se quito sola se quita aqui, para no atascar la cadena
                int index = this.actions.FindLastIndex(x => ReferenceEquals(x, entry));
                if (index >= 0)
                {
                    this.actions.RemoveAt(index);
                    if (entry != null) Destroy(entry.gameObject);
                }
            }

            this.isExecuting = false;
        }

        [ClientRpc]
        public void onPanelActionRemoveClientRpc(int id)
        {
            // Entries are matched by their local ID, and an unknown ID does nothing.
            CardActionManager entry = this.actions.Find(x => x != null && x.ID == id);
            if (entry == null) return;

            this.actions.Remove(entry);
            Destroy(entry.gameObject);
        }
        #endregion
    }
}
