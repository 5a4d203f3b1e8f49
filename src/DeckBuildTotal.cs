using System.Linq;
using Assets.Core;
using TMPro;
using UnityEngine;

/// <summary>
/// Shows "count/limit". For example, deck entries with Count 2, 1 and 1 and cardsTotal 40 give
/// "4/40".
/// </summary>
public class DeckBuildTotal : Singleton<DeckBuildTotal>
{
    public TextMeshProUGUI totalText;
    public int count;
    // Start is called before the first frame update
    void Start()
    {
        onCount();
    }

    // Update is called once per frame
    void Update()
    {
        // Recomputed every frame from the deck panel's children, so nothing has to report changes.
        onCount();
    }

    private void onCount()
    {
        if (totalText != null)
        {
            var cards = BuildDeckManager.Instance.panelDeck.GetComponentsInChildren<CardDeckManager>();
            count = cards.Sum(x => x.Count);
            totalText.text = string.Format("{0}/{1}", count, BuildDeckManager.Instance.cardsTotal);
        }
    }
}
