using Unity.Netcode;
using UnityEngine;

/// <summary>
/// Same as Singleton, over a NetworkBehaviour.
/// </summary>
public class SingletonNetwork<T> : NetworkBehaviour where T : NetworkBehaviour
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<T>();
            return instance;
        }
    }
}
