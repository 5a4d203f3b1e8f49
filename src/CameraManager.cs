using UnityEngine;

public class CameraManager : MonoBehaviour
{
    #region Properties
    /// <summary>
    /// Set in Start, so it is null for anything reading it during Awake or before this object's
    /// first frame.
    /// </summary>
    public static CameraManager Instance { get; private set; }
    public Camera main { get; private set; }
    #endregion Properties

    // Start is called before the first frame update
    void Start()
    {
        Instance = this;
        main = GetComponent<Camera>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
