/*
 * Drives the visual effect on a card's UI images. Each frame it sends the current effect to the
 * Animator and, while the effect is not None, copies the fade, glow and hit-blend sliders into the
 * images' material. When the effect changes, it swaps in a fresh material copy for every image
 * and, for Ice, spawns the ice prefab in the effect panel. onStopAnimation ends an effect: it
 * hides the card after Destroy, sets the effect back to None and removes the animators under the
 * effect panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CardEffectManager : MonoBehaviour
{
    #region Variables
    // CORE VARIABLES
    [Header("Propiedades")]
    public CardEffect effect;
    [Range(0, 1)] public float effectFade;
    [Range(0, 1)] public float effectGlow;
    [Range(0, 1)] public float effectHitBlend;
    public bool effectPanel = false;

    [Header("Materiales")]
    public Material emptyMaterial;
    public Material fadeMaterial;
    public Material fireMaterial;
    public Material iceMaterial;
    public Material hitMaterial;

    Material mat;
    Image[] uiImages;
    Animator anim;

    [Header("Card")]
    public GameObject card;
    public GameObject panelEffect;

    [Header("Prefab")]
    public GameObject icePrefab;

    /// <summary>
    /// Awake seeds it with Disable, so the first Update with any other effect rebuilds the material
    /// and runs onSetPanelEffect.
    /// </summary>
    private CardEffect oldEffect;
    /// <summary>
    /// False only for Fire and Ice; Update uses it to show panelEffect for those two effects and
    /// hide it for all others.
    /// </summary>
    private bool isCard;
    #endregion

    #region MonoBehaviour CALLBACKS

    void Awake()
    {
        oldEffect = CardEffect.Disable;
        anim = this.GetComponent<Animator>();
        // A copy is made so that later SetFloat calls do not change the emptyMaterial asset
        // itself.
        mat = new Material(emptyMaterial);
        // Images are collected once here, so any image added under card later does not receive the
        // effect material.
        uiImages = card.GetComponentsInChildren<Image>();
        onSetMaterial();
    }
    void Start()
    {

    }

    //Procesa los componentes con variaciones de frames por segundo
    void Update()
    {
        anim.SetInteger("effect", (int)effect);

        if (effect != CardEffect.None)
        {
            onFade();
            onGlow();
            onHitBlend();
        }

        if (isCard)
            panelEffect.SetActive(false);
        else
            panelEffect.SetActive(true);

        // The material and panel work runs only when the effect changes; switching from None to
        // Ice spawns one ice prefab, not one per frame.
        if (oldEffect == effect) return;

        onSetMaterial();
        onSetPanelEffect();
        oldEffect = effect;
    }
    #endregion

    #region SET EFFECT
    public void onSetPanelEffect()
    {
        // Generar efecto de hielo en campo cuando aplica tarjeta
        if (effect == CardEffect.Ice && icePrefab != null)
        {
            Instantiate(icePrefab, panelEffect.transform);
        }

    }
    public void onSetMaterial()
    {
        // The previous copy is destroyed before a new one is made, so repeated switches do not
        // pile up materials.
        if (mat != null) Destroy(mat);
        switch (effect)
        {
            case CardEffect.Disable: this.isCard = true; mat = new Material(emptyMaterial); break;
            case CardEffect.None: this.isCard = true; mat = new Material(emptyMaterial); break;
            case CardEffect.Destroy: this.isCard = true; mat = new Material(fadeMaterial); break;
            case CardEffect.Fire: this.isCard = false; mat = new Material(fireMaterial); break;
            case CardEffect.Ice: this.isCard = false; mat = new Material(iceMaterial); break;
            case CardEffect.Hit: this.isCard = true; mat = new Material(hitMaterial); break;
            default: this.isCard = true; mat = new Material(emptyMaterial); break;
        }

        // Every image gets the same material instance, so the slider values set in onFade, onGlow
        // and onHitBlend land on that one material.
        foreach (var image in uiImages)
            image.material = mat;
    }
    public void onFade()
    {
        foreach (var image in uiImages)
            image.material.SetFloat("_FadeAmount", effectFade);
    }
    private void onGlow()
    {
        foreach (var image in uiImages)
            image.material.SetFloat("_FadeGlow", effectGlow);
    }
    private void onHitBlend()
    {
        foreach (var image in uiImages)
            image.material.SetFloat("_HitEffectBlend", effectHitBlend);
    }
    public void onStopAnimation()
    {
        Debug.Log("[onStopAnimation]");
        if (effect == CardEffect.Destroy)
            card.SetActive(false);

        // Going back to None stops the per-frame slider updates, and the next Update sees a
        // changed effect and restores the empty material.
        effect = CardEffect.None;

        if (panelEffect != null)
        {
            var animators = panelEffect.GetComponentsInChildren<Animator>();
            foreach (var animator in animators)
                Destroy(animator);
        }
    }
    #endregion
}
