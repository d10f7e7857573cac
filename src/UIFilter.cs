using UnityEngine;

/// <summary>
/// Tutorial highlight: a dark filter with a clear frame that is moved and sized over the widget to press.
/// </summary>
public class UIFilter : MonoBehaviour
{
    /// <summary>The clear frame inside the filter.</summary>
    public UIWidget hole;

    public void UpdatePanel(UIWidget target)
    {
        if (target == null)
        {
            return;
        }
        hole.transform.position = target.transform.position;
        hole.width = target.width;
        hole.height = target.height;
    }
}
