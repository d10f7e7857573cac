using UnityEngine;


public static class UIEventListenerExtends
{
    /// <summary>
    /// Calls onClick with the listener's own GameObject and does nothing when no handler is set.
    /// </summary>
    public static void TryOnClick(this UIEventListener ui)
    {
        if (ui.onClick != null)
        {
            ui.onClick(ui.gameObject);
        }
    }
}
