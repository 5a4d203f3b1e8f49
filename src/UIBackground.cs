using UnityEngine;

/// <summary>
/// Menu background, kept across scenes until Unload.
/// </summary>
public class UIBackground : Singleton<UIBackground>
{
    private void Awake()
    {
        // Ya hay un fondo de otra escena
        if (Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        DontDestroyOnLoad(gameObject);
    }

    public void Unload()
    {
        Destroy(gameObject);
    }
}
