using System.Collections.Generic;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// A deck as JSON: its name and each card id with its count.
    /// </summary>
    [System.Serializable]
    public class DeckModel
    {
        public string name;
        public List<CardDeck> cards = new List<CardDeck>();
    }
}
