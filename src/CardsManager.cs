/*
 * Holds the card catalogue, loaded once from the Resources Cards folder; each card's id is
 * overwritten with its load-order index, which is also its dictionary key.
 */
using System.Collections.Generic;
using Core;
using Unity.Netcode;
using UnityEngine;
using UnityEngine.UI;

public static class CardsManager 
{
    public static Dictionary<int, CardInfo> Cards = new Dictionary<int, CardInfo>();
    public static void Init()
    {
        if(Cards.Count == 0)
        {
            var index = 0;
            foreach (var card in Resources.LoadAll<CardInfo>("Cards"))
            {
                card.id = index;
                Cards.Add(index, card);
                index += 1;
            }
        }

    }

}
