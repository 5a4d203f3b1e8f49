/*
 * Serializable pair of an integer id and a count, stored by Unity's serializer.
 */
using UnityEngine;
namespace Assets.Scripts.Models
{
    [System.Serializable]
    public class CardDeck
    {
        [SerializeField] public int id;
        [SerializeField] public int count;
    }
}
