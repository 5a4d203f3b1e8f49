/*
 * Shows an enlarged copy of one selected card inside cardPanel together with its description text.
 * Setting a card always clears the previous copy first, and Start clears the panel so it begins
 * empty.
 */
using TMPro;
using UnityEngine;

public class CardBuildFocusManager : Singleton<CardBuildFocusManager>
{
    #region Variables
    // CORE VARIABLES

    [Header("Elementos")]
    public float scale = 3.0f;

    CardDeckManager card;
    public GameObject cardPanel;
    public TextMeshProUGUI descPanel;
    #endregion

    #region MonoBehaviour CALLBACKS

    void Start()
    {
        onCardClear();
    }
    //Procesa los componentes con variaciones de frames por segundo
    void Update()
    {

    }
    #endregion

    #region SET METHODS
    public void onCardSet(CardDeckManager _card)
    {
        onCardClear();
        
        // The shown card is a new instance parented under cardPanel, so onCardClear destroys only
        // this copy and never the card passed in.
        card = Instantiate(_card, cardPanel.transform);
        card.transform.localScale = new Vector2(scale, scale);
        descPanel.text = card.card.description;
    }
    public void onCardClear()
    {
        if (card != null)
            Destroy(card.gameObject);

        descPanel.text = string.Empty;
    }
    #endregion
}
