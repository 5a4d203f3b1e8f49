/*
 * Keeps at most one enlarged copy of a card on screen, keyed by its network object id. onCreate
 * replaces a copy of a different card. Repeated calls for the shown id do nothing. onDestroy
 * removes the copy and resets the id to 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardFocusInfoManager : Singleton<CardFocusInfoManager>
{
    ulong instance_id;
    public CardFocusManager card;

    Image background;

    [Header("Prefab")]
    public CardFocusManager cardPrefab;
    // Start is called before the first frame update
    void Start()
    {
        background = GetComponent<Image>();
        background.color = Color.clear;
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void onCreate(CardManager _card)
    {
        if(card != null && instance_id != _card.NetworkObjectId)
        {
            onDestroy();
        }

        // Skips re-creation while the same card stays focused.
        if (instance_id != _card.NetworkObjectId)
        {
            instance_id = _card.NetworkObjectId;
            card = Instantiate(cardPrefab, transform);
            card.onClone(_card);
        }
    }

    public void onDestroy()
    {
        if (card != null)
        {
            instance_id = 0;
            Destroy(card.gameObject);
        }
    }
}
