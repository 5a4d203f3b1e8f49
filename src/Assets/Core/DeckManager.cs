/*
 * Fills the deck's flat card list from a saved deck model. Each entry's id is looked up in the
 * global card catalogue, and the matching data is repeated as many times as the entry's count.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Models;
using Core;
using UnityEngine;

namespace Assets.Core
{
    public class DeckManager : MonoBehaviour
    {
        [Header("Nombre")]
        public string Name;
        [Header("Cartas")]
        public List<CardInfo> Cards;

        public void onLoad(DeckModel deck)
        {
            Name = deck.name;
            // Clearing first makes a load replace the previous deck rather than append to it.
            Cards.Clear();

            foreach(var card in deck.cards)
            {
                var data = CardsManager.Cards.Where(x => x.Key == card.id).FirstOrDefault().Value;

                // Ids missing from the catalogue yield null and are skipped; a count of 3 adds the
                // same data three times.
                if(data!=null)
                {
                    for (int i = 0; i < card.count; i++)
                    {
                        Cards.Add(data);
                    }
                }
            }
        }
    }
}
