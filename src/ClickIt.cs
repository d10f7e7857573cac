/*
 * Attaches a single click callback to an NGUI object. Set reuses an existing ClickIt or adds one,
 * then replaces its callback, and NGUI's OnClick message runs that callback.
 */
using UnityEngine;
using System;

public class ClickIt : MonoBehaviour
{
    private Action _onclick;

    public static ClickIt Set(GameObject ui, Action callback) {
        var self = ui.GetComponent<ClickIt>();
        if (self == null)
        {
            self = ui.AddComponent<ClickIt>();
        }

        self._onclick = callback;

        return self;
    }

    void OnClick()
    {
        if (_onclick != null)
            _onclick();
    }

    void OnDestroy()
    {
        _onclick = null;
    }
}
