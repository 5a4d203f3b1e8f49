using Assets.Card;
using UnityEngine;

namespace Core
{
    /// <summary>
    /// Card data asset. The card's name is the asset's name.
    /// </summary>
    public class CardInfo : ScriptableObject
    {
        public int id;
        public string description;
        public Sprite artwork;

        public int manaCost;
        public int attack;
        public int health;

        public CardType type;
        public bool instant;
        public bool NeedTarget;
        public bool CanResolving;

        // Prefab con el efecto de la carta
        public CardBase Execute;
    }
}
