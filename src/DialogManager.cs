/*
 * Slides a dialog panel between its starting local height and a raised position with LeanTween
 * over a quarter second, using isShow to ignore repeated show or hide calls; hiding also saves the
 * game settings.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using UnityEngine;

public class DialogManager : MonoBehaviour
{
    private float posX;
    private float posY;

    public bool isShow;

    // Start is called before the first frame update
    void Start()
    {
        posX = this.transform.localPosition.x;
        posY = this.transform.localPosition.y;
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void onShow()
    {
        if(!isShow)
            StartCoroutine(onDialogShow());
    }
    IEnumerator onDialogShow()
    {
        isShow = true;

        // Example: a screen 1080 pixels high and a panel 300 pixels high give 540 - 300 = 240.
        this.transform.LeanMoveLocalY(Screen.currentResolution.height / 2 - this.transform.GetComponent<RectTransform>().rect.height, 0.25f);
             
        yield return null;
    }
    public void onHidde()
    {
        if(isShow)
        {
            GameSettings.Instance.onSaveSettings();
            StartCoroutine(onDialogHidde());
        }
    }
    IEnumerator onDialogHidde()
    {
        isShow = false;

        this.transform.LeanMoveLocalY(posY, 0.25f);

        yield return null;
    }
}
