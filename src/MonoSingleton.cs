using UnityEngine;

/// <summary>
/// Base of the scene managers: Instance finds the one live object of T (scene or prefab object, or one
/// InstanceHolder added) and is null while there is none; it never creates one.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>Cached instance; subclasses clear it in OnDestroy.</summary>
    public static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
                _instance = FindObjectOfType<T>();
            return _instance;
        }
    }
}
