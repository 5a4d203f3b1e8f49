/*
 * Fills a focus view from a CardManager. Artwork comes from the card data, while name, attack and
 * health are copied from the source card's displayed texts, so current values appear. Non-creature
 * cards hide their attack and health panels.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class CardFocusManager : MonoBehaviour
{
    public Core.CardInfo card;

    public Image artwork;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI descriptionText;
    public TextMeshProUGUI attackText;
    public TextMeshProUGUI healthText;
    
    public GameObject panelAttack;
    public GameObject panelHealth;
    public GameObject panelDesc;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void onClone(CardManager _card)
    {
        card = _card.card;
        artwork.sprite = card.artwork;
        nameText.text = _card.nameText.text;
        attackText.text = _card.attackText.text;
        healthText.text = _card.healthText.text;
        if(card.type != CardType.Creature)
        {
            panelAttack.SetActive(false);
            panelHealth.SetActive(false);
        }
    }
}
