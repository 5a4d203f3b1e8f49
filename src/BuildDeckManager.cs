/*
 * Drives the deck-building screen: on wake it fills the general grid with one tile for each
 * catalogue card from CardsManager, and later it rebuilds that grid when searching or rebuilds the
 * deck column when a deck is loaded. Grid tiles are marked as outside the deck, so clicking them
 * hands them to CardBuildFocusManager, while deck tiles carry a copy count. The export and import
 * dialogs start hidden and are opened through the guarded handlers here.
 */
using System.Linq;
using Assets.Core;
using Assets.Scripts.Core.Dialogs;
using Assets.Scripts.Models;
using Assets.Scripts.Scenes;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class BuildDeckManager : Singleton<BuildDeckManager>
{
    [Header("Deck")]
    public DeckManager deckManager;

    [Header("Dialogos")]
    public DialogDeckExport dialogExport;
    public DialogDeckImport dialogImport;

    [Header("Prefab")]
    public CardDeckManager cardPrefab;
    public CardDeckManager panelCardPrefab;

    [Header("Otros")]
    public int cardsTotal = 40;

    public GridLayoutGroup panelGeneral;
    public VerticalLayoutGroup panelDeck;
    public TMP_InputField searchInput;
    public GameObject screenTop;

    private void Awake()
    {
        // Replaces any DeckManager assigned in the inspector with the one on this same object.
        deckManager = this.GetComponent<DeckManager>();

        // The catalogue is static, so it is filled only when still empty and is reused when this
        // scene is entered again.
        if (CardsManager.Cards.Count == 0)
        {
            CardsManager.Init();
        }

        foreach (var card in CardsManager.Cards)
        {
            var _card = Instantiate(cardPrefab, panelGeneral.transform).GetComponent<CardDeckManager>();
            _card.onClone(card.Value);
            _card.isDeck = false;
        }

        if (UIBackground.Instance != null)
        {
            UIBackground.Instance.Unload();
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        dialogExport.gameObject.SetActive(false);
        dialogImport.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    /// <summary>
    /// 
    /// eventos
    /// 
    /// </summary>
    public void onBack()
    {
        LevelManager.Instance.LoadScene("MainMenu", false);
    }
    public void onLoadDeck(DeckModel deck)
    {
        deckManager.onLoad(deck);

        // Clears the previous deck column before adding tiles, so loading a second deck does not
        // stack on the first.
        foreach (var _card in panelDeck.GetComponentsInChildren<CardDeckManager>())
        {
            Destroy(_card.gameObject);
        }

        foreach (var card in deck.cards)
        {
            // An id missing from the catalogue yields a default pair whose Value is null, and that
            // card is skipped.
            var result = CardsManager.Cards.Where(x => x.Key == card.id).FirstOrDefault().Value;
            if (result != null)
            {
                var _card = Instantiate(panelCardPrefab, panelDeck.transform).GetComponent<CardDeckManager>();
                _card.onClone(result);
                // Set after onClone, because onClone resets Count to 1.
                _card.Count = card.count;
                _card.isDeck = true;
            }
        }
    }
    public void onExport()
    {
        // The isOpen flag stops a second press from reloading a dialog that is already open.
        if (!dialogExport.isOpen)
        {
            dialogExport.isOpen = true;
            dialogExport.gameObject.SetActive(true);
            dialogExport.onLoad();
        }
    }
    public void onImport()
    {
        if (!dialogImport.isOpen)
        {
            dialogImport.isOpen = true;
            dialogImport.gameObject.SetActive(true);
            dialogImport.onLoad();
        }
    }
    public void onSearch()
    {
        Debug.Log("[Search] "+ searchInput.text);
        // Case-insensitive substring match on the card name; an empty search text matches every
        // card, restoring the full grid.
        var result = CardsManager.Cards.Where(x => x.Value.name.ToLower().Contains(searchInput.text.ToLower()));

        foreach (var _card in panelGeneral.GetComponentsInChildren<CardDeckManager>())
        {
            Destroy(_card.gameObject);
        }

        foreach (var card in result)
        {
            var _card = Instantiate(cardPrefab, panelGeneral.transform).GetComponent<CardDeckManager>();
            _card.onClone(card.Value);
            _card.isDeck = false;
        }
    }
}
