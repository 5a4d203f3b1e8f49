/*
 * Dissolves a card on demand. Start copies the assigned material, sets scale, fade 1 and a color,
 * and applies the copy to child Images not tagged CardBorder. After onDissolving, Update lowers
 * _Fade by elapsed seconds, so it goes from 1 to 0 in about one second and stops there.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardDissolve : MonoBehaviour
{
    private float fade = 1f;
    public float scale = 1f;
    private bool isDissolving = false;
    private Material material;

    public Material _material;
    public GameObject card;
    // Start is called before the first frame update
    void Start()
    {
        if(_material != null)
        {
            var images = card.GetComponentsInChildren<Image>();
            // The copy keeps shader changes on this card's images instead of the shared material
            // asset.
            material = new Material(_material);
            material.SetFloat("_Scale", scale);
            material.SetFloat("_Fade", fade);
            material.SetColor("_Color", new Color(191f / 255f, 49f / 255f, 32f / 255f, 0));
            foreach (var item in images)
            {
                if (item.tag != "CardBorder")
                {
                    item.material = material;
                }
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // With no _material assigned, onDissolving has no visible effect.
        if (isDissolving && material != null)
        {
            fade -= Time.deltaTime;
            if (fade <= 0f)
            {
                fade = 0f;
                isDissolving = false;
            }
            material.SetFloat("_Fade", fade);
        }
    }

    public void onDissolving()
    {
        isDissolving = true;
    }
}
