using TMPro;
using UnityEngine;

/// <summary>
/// Message box. Dialogs.Message finds it through the DialogBox tag.
/// </summary>
public class DialogBoxManager : MonoBehaviour
{
    public GameObject content;
    public TextMeshProUGUI message;

    // Start is called before the first frame update
    void Start()
    {
        // Hidden at start. Only onShow makes it visible.
        content.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void onShow(string _message)
    {
        message.text = _message;
        content.SetActive(true);
    }
    public void onHide()
    {
        content.SetActive(false);
        message.text = string.Empty;
    }
}
