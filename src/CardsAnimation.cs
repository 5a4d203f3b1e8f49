/*
 * Cycles a highlight across a list of images. Time grows by deltaTime times speed. Each time it
 * passes 5, the image at currentCard gets the focus color and all others the normal color.
 * currentCard then advances and time resets.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CardsAnimation : MonoBehaviour
{

    public int currentCard;
    public float time;
    public List<Image> cards = new List<Image>(0);
    public float speed = 10.0f;
    public Color cardFocus = new Color(150f / 255f, 150f / 255f, 150f / 255f, 250f / 255f);
    public Color cardNormal = new Color(1f, 1f, 1f, 250f / 255f);

    void Start()
    {
        for (int i = 0; i < cards.Count; i++)
        {
            if (currentCard == i)
            {
                cards[i].color = cardFocus;
            }
            else
            {
                cards[i].color = cardNormal;
            }
        }
    }

    void Update()
    {
        // With speed 10, this passes 5 after about 0.5 seconds.
        time += Time.deltaTime * speed;

        if (time > 5f)
        {
            for (int i = 0; i < cards.Count; i++)
            {
                if (currentCard == i)
                {
                    cards[i].color = cardFocus;
                }
                else
                {
                    cards[i].color = cardNormal;
                }
            }

            currentCard += 1;

            // The index wraps after 2, so only the first three entries ever receive the focus
            // color.
            if (currentCard == 3)
            {
                currentCard = 0;
            }
            time = 0;
        }
    }
}
