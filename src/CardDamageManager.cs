using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Popup showing the damage as a negative number, refreshed each frame so later changes to damage
/// appear.
/// </summary>
public class CardDamageManager : MonoBehaviour
{
    public int damage { get; set; }

    public TextMeshProUGUI text;

    public CanvasGroup background;

    // Start is called before the first frame update
    void Start()
    {
        text.text = $"-{damage}";
    }

    // Update is called once per frame
    void Update()
    {
        text.text = $"-{damage}";
    }

    /// <summary>
    /// Fades the popup over one second and then destroys its object, assets included.
    /// </summary>
    public void Destroy()
    {
        StartCoroutine(onDestroy());
    }

    IEnumerator<WaitForSeconds> onDestroy()
    {
        background.LeanAlpha(0, 1f);

        yield return new WaitForSeconds(1f);

        DestroyImmediate(gameObject, true);
    }
}
