/*
 * Models one side of the board: its UI panels, a deck, and networked Mana, Life and isDead values.
 * Update copies Life into the life text every frame. onCardDraw starts a coroutine that takes
 * cards one at a time from the front of the deck's list. It waits for the onCardGenerate coroutine
 * of each card before taking the next, and ends early once the deck runs out.
 */
using System.Collections;
using Assets.Core;
using TMPro;
using Unity.Netcode;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// One side of the board: its panels, deck, mana and life.
    /// </summary>
    public class PlayerManager : NetworkBehaviour
    {
        #region Variables
        public string Name;
        public bool isEnemy;

        [Header("Paneles")]
        public GameObject HandPanel;
        public GameObject BattlePanel;
        public GameObject GraveyardPanel;

        [Header("Cartas")]
        public GameObject card_prefab;
        public DeckManager deck;

        [Header("Vida")]
        public TextMeshProUGUI LifeText;

        public NetworkVariable<int> Mana = new NetworkVariable<int>(0);
        public NetworkVariable<int> Life = new NetworkVariable<int>(20);
        public NetworkVariable<bool> isDead = new NetworkVariable<bool>(false);
        #endregion

        #region MonoBehaviour
        void Update()
        {
            if (this.LifeText != null)
                this.LifeText.text = this.Life.Value.ToString();
        }
        #endregion

        #region Cartas
        public void onCardDraw(int count)
        {
            StartCoroutine(this.onCardDrawing(count));
        }

        IEnumerator onCardDrawing(int count)
        {
            for (int i = 0; i < count; i++)
            {
                // Mazo vacio: no se roba nada
                if (this.deck == null || this.deck.Cards == null || this.deck.Cards.Count == 0)
                    yield break;

                // Index 0 is the top of the deck; after RemoveAt the remaining cards shift up, so
                // the next pass reads the following card.
                CardInfo card = this.deck.Cards[0];
                this.deck.Cards.RemoveAt(0);

                yield return StartCoroutine(this.onCardGenerate(card));
            }
        }
        #endregion
    }
}
