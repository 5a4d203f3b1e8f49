using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loading spinner. Dialogs.Loading finds it through the DialogLoading tag.
/// </summary>
public class DialogLoadingManager : MonoBehaviour
{
    public GameObject content;
    public Image spin;
    public float spinSpeed = 350f;

    private float rotation;
    // Start is called before the first frame update
    void Start()
    {
        content.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // A decreasing angle turns the spinner clockwise at spinSpeed degrees per second. At 350
        // and 60 fps that is about 5.8 degrees per frame.
        rotation -= Time.deltaTime * spinSpeed;

        if(rotation < -360f)
        {
            rotation = 0f;
        }

        spin.transform.localRotation = Quaternion.Euler(0, 0, rotation);

    }

    public void onShow()
    {
        content.SetActive(true);
    }
    public void onHide()
    {
        content.SetActive(false);
    }
}
