/*
 * Shows one card as a tile on the deck-building screen, filled from a CardInfo by onClone, and
 * redraws its copy count every frame so outside changes to Count appear. Clicks on tiles outside
 * the deck are passed to CardBuildFocusManager.
 */
using Core;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardDeckManager : MonoBehaviour,IPointerClickHandler
{
    public CardInfo card;
    public Image artwork;
    public TextMeshProUGUI manaText;
    public TextMeshProUGUI nameText;
    public TextMeshProUGUI attackText;
    public TextMeshProUGUI healthText;
    public TextMeshProUGUI countText;
    public GameObject panelAttack;
    public GameObject panelHealth;
    public GameObject panelDesc;

    public int Count = 1;

    public bool isDeck;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(countText != null)
            countText.text = Count.ToString();
    }

    /// <summary>
    /// Text fields other than the name are optional and skipped when unassigned; Count restarts at
    /// 1, so callers set it afterwards.
    /// </summary>
    public void onClone(CardInfo info)
    {
        card = info;
        Count = 1;

        artwork.sprite = info.artwork;
        nameText.text = info.name;

        if (manaText != null)
            manaText.text = info.manaCost.ToString();

        if (attackText != null)
            attackText.text = info.attack.ToString();

        if (healthText != null)
            healthText.text = info.health.ToString();

        if (countText != null)
            countText.text = Count.ToString();

        // Non-creature cards hide the attack and health panels.
        if(card.type != CardType.Creature)
        {
            if (panelAttack != null)
                panelAttack.SetActive(false);

            if (panelHealth != null)
                panelHealth.SetActive(false);
        }

    }
    public void OnPointerClick(PointerEventData eventData)
    {
        // Deck tiles ignore clicks.
        if (!isDeck)
        {
            CardBuildFocusManager.Instance.onCardSet(this);
        }
    }
}
