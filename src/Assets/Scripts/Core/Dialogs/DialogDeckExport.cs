using Assets.Scripts.Models;
using Core;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Core.Dialogs
{
    /// <summary>
    /// Shows the loaded deck as JSON, to copy it.
    /// </summary>
    public class DialogDeckExport : MonoBehaviour
    {
        public bool isOpen;
        public TMP_InputField text;

        public void onLoad()
        {
            var deckManager = BuildDeckManager.Instance.deckManager;

            DeckModel deck = new DeckModel();
            deck.name = deckManager.Name;

            // Cada id una vez, con su cantidad, en el orden en que aparece
            foreach (CardInfo card in deckManager.Cards)
            {
                CardDeck entry = deck.cards.Find(x => x.id == card.id);
                if (entry == null)
                {
                    entry = new CardDeck();
                    entry.id = card.id;
                    deck.cards.Add(entry);
                }
                entry.count += 1;
            }

            this.text.text = JsonUtility.ToJson(deck);
        }

        public void onClose()
        {
            this.isOpen = false;
            this.gameObject.SetActive(false);
        }
    }
}
