using UnityEngine;

/// <summary>
/// Scene singleton: the instance is looked up in the scene while unset or destroyed.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            // A destroyed object compares equal to null, so it is looked up again.
            if (instance == null)
                instance = FindObjectOfType<T>();
            return instance;
        }
    }
}
