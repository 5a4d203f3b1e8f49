/*
 * Parses the input field's text as a deck with JsonUtility and, when it holds at least one card,
 * hands it to the deck builder and closes the dialog; otherwise it shows a message and the dialog
 * stays open.
 */
using Assets.Scripts.Models;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.Core.Dialogs
{
    /// <summary>
    /// Reads a deck from its JSON and loads it in the deck builder.
    /// </summary>
    public class DialogDeckImport : MonoBehaviour
    {
        public bool isOpen;
        public TMP_InputField text;

        public void onLoad()
        {
            this.text.text = "";
        }

        public void onConfirm()
        {
            DeckModel deck = null;
            try
            {
                deck = JsonUtility.FromJson<DeckModel>(this.text.text);
            }
            catch (System.Exception e)
            {
                Debug.Log($"[Import] {e.Message}");
            }

            // Text that fails to parse leaves deck null and lands here, as does a deck whose card
            // list is missing or empty.
            if (deck == null || deck.cards == null || deck.cards.Count == 0)
            {
                global::Dialogs.Message("El texto no es un mazo valido");
                return;
            }

            BuildDeckManager.Instance.onLoadDeck(deck);
            this.onClose();
        }

        public void onClose()
        {
            this.isOpen = false;
            this.gameObject.SetActive(false);
        }
    }
}
