using UnityEngine;

/// <summary>
/// The gate stone of the fire city. CloseStone plays its closing clip (closeName) when it has an
/// animator, or hides it otherwise.
/// </summary>
public class StoneAnim : MonoBehaviour
{
    public static StoneAnim Instance { get; private set; }

    public string closeName = "close";

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
            Instance = null;
    }

    public void CloseStone()
    {
        tk2dSpriteAnimator anim = GetComponent<tk2dSpriteAnimator>();
        if (anim != null)
            anim.Play(closeName);
        else
            gameObject.SetActive(false);
    }
}
