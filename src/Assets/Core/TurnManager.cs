/*
 * Runs the duel from the server. It waits until two players are connected or the enemy side is an
 * AI, then loads both decks, deals opening hands and alternates turns on a timer. Turn state lives
 * in NetworkVariables so every instance can check MyTurn, while game-over detection runs on every
 * instance each frame. Each turn begin sets that side's mana, draws a card, resets living battle
 * cards and restarts the timer.
 */
using System.Collections;
using Core;
using Unity.Netcode;
using UnityEngine;

namespace Assets.Core
{
    /// <summary>
    /// Turns of the duel. Player1 is the player slot and Player2 the enemy slot; the server runs
    /// the game start, the turns and the turn timer.
    /// </summary>
    public class TurnManager : SingletonNetwork<TurnManager>
    {
        #region Variables
        [Header("Jugadores")]
        public PlayerManager player;
        public PlayerManager enemy;

        public NetworkVariable<bool> isGameStart = new NetworkVariable<bool>(false);
        public NetworkVariable<PlayerNet> PlayerTurn = new NetworkVariable<PlayerNet>(PlayerNet.Player1);

        [Header("Reglas")]
        public float turnTime = 30f;
        public int maxMana = 10;
        public int openingHand = 5;

        /// <summary>
        /// False before the game starts, so nobody can act while hands are being dealt.
        /// </summary>
        public bool MyTurn => this.isGameStart.Value && this.PlayerTurn.Value == GameNetworkManager.Instance.playerNet;

        private float timer;
        private int playerTurns;
        private int enemyTurns;
        private bool isStarting;
        private bool isGameOver;
        #endregion

        #region MonoBehaviour
        void Start()
        {
            // Duelo individual: no hay sesion, se inicia como host
            if (!NetworkManager.Singleton.IsListening)
            {
                GameNetworkManager.Instance.playerNet = PlayerNet.Player1;
                NetworkManager.Singleton.StartHost();
            }
        }

        void Update()
        {
            // Runs before the server check, so each client shows the winner message itself.
            this.onGameOver();

            if (!this.IsServer) return;

            if (!this.isGameStart.Value)
            {
                // isStarting keeps the start coroutine from being launched again on the frames
                // while it is waiting.
                if (!this.isStarting && !this.isGameOver && this.onPlayersReady())
                {
                    this.isStarting = true;
                    StartCoroutine(this.onGameStart());
                }
                return;
            }

            // Tiempo del turno
            this.timer -= Time.deltaTime;
            if (this.timer <= 0)
                this.onTurnPass();
        }
        #endregion

        #region Partida
        bool onPlayersReady()
        {
            // El lado de la IA cuenta como jugador
            if (this.enemy != null && this.enemy.GetComponent<AIManager>() != null) return true;
            // The host counts as a connected client, so a count of two means one remote player has
            // joined.
            return NetworkManager.Singleton.ConnectedClientsIds.Count >= 2;
        }

        IEnumerator onGameStart()
        {
            if (GameNetworkManager.Instance.P1Deck != null)
                this.player.deck.onLoad(GameNetworkManager.Instance.P1Deck);
            if (GameNetworkManager.Instance.P2Deck != null)
                this.enemy.deck.onLoad(GameNetworkManager.Instance.P2Deck);

            // Mano inicial
            this.player.onCardDraw(this.openingHand);
            this.enemy.onCardDraw(this.openingHand);
            // Waits 0.1 s per opening card plus 0.2 s, which is 0.7 s for the default hand of 5.
            yield return new WaitForSeconds(0.1f * this.openingHand + 0.2f);

            this.isGameStart.Value = true;
            this.onTurnBegin(PlayerNet.Player1);
        }

        void onGameOver()
        {
            if (this.isGameOver || this.player == null || this.enemy == null) return;
            if (!this.player.isDead.Value && !this.enemy.isDead.Value) return;

            this.isGameOver = true;
            if (this.IsServer) this.isGameStart.Value = false;

            // If both sides die in the same frame, the player counts as dead and the enemy wins.
            PlayerManager winner = this.player.isDead.Value ? this.enemy : this.player;
            Dialogs.Message($"{winner.Name} gana la partida");
        }
        #endregion

        #region Turnos
        // Boton de turno
        public void onNextTurn()
        {
            // The button is refused while an action chain is pending.
            if (!this.MyTurn || GameActionManager.Instance.inAction) return;
            this.onNextTurnServerRpc();
        }

        [ServerRpc(RequireOwnership = false)]
        public void onNextTurnServerRpc()
        {
            // The server checks again, because the request can come from any client.
            if (!this.isGameStart.Value) return;
            this.onTurnPass();
        }

        void onTurnPass()
        {
            if (this.PlayerTurn.Value == PlayerNet.Player1)
                this.onTurnBegin(PlayerNet.Player2);
            else this.onTurnBegin(PlayerNet.Player1);
        }

        void onTurnBegin(PlayerNet turn)
        {
            this.PlayerTurn.Value = turn;

            PlayerManager current;
            int turns;
            // Each side counts its own turns, so Player2's first turn also gets 1 mana, and a
            // side's turn 12 still gets the maxMana of 10.
            if (turn == PlayerNet.Player1)
            {
                current = this.player;
                turns = ++this.playerTurns;
            }
            else
            {
                current = this.enemy;
                turns = ++this.enemyTurns;
            }

            // Mana igual al numero de turno, hasta el maximo
            current.Mana.Value = Mathf.Min(turns, this.maxMana);
            // Every turn begin draws one card, including Player1's first, so Player1 starts that
            // turn with openingHand plus one.
            current.onCardDraw(1);

            foreach (CardManager card in current.BattlePanel.GetComponentsInChildren<CardManager>())
            {
                // Only living cards on the current side's battle panel are reset.
                if (!card.isDead.Value)
                    card.onReset();
            }

            // A pass by button and a pass by timeout both end here, with the full turnTime
            // restored.
            this.timer = this.turnTime;
        }
        #endregion
    }
}
