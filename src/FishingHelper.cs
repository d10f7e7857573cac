/*
 * Creates a new GameObject carrying this component, giving non-MonoBehaviour code a coroutine
 * host.
 */
using UnityEngine;

public class FishingHelper : MonoBehaviour
{
    public static FishingHelper Get()
    {
        GameObject gameObject = new GameObject("FishingHelper");
        return gameObject.AddComponent<FishingHelper>();
    }
}
