using System;
using UnityEngine;

/// <summary>
/// Shared message box (view pnl_confirmation): a message with an accept button and, for questions, a
/// cancel button, shown only where the caller gives a cancel action or text. Either button closes the
/// box and runs the action given for it.
/// </summary>
public class UIConfirmationBox : UISingleton<UIConfirmationBox>
{
    /// <summary>Default label keys: k8008 is OK, k8007 is cancel.</summary>
    private const string AcceptKey = "k8008";
    private const string CancelKey = "k8007";

    public GameObject BtnAccept;
    [SerializeField]
    private GameObject BtnCancel;

    [SerializeField]
    private UILabel labMsg;
    [SerializeField]
    private UILabel labAccept;
    [SerializeField]
    private UILabel labCancel;

    private Action onAccept;
    private Action onCancel;

    void Awake()
    {
        UIEventListener.Get(BtnAccept).onClick = ClickAccept;
        UIEventListener.Get(BtnCancel).onClick = ClickCancel;
    }

    /// <summary>A message with one OK button.</summary>
    public void Show(string msg)
    {
        Open(msg, Localization.Get(AcceptKey), null, null, null);
    }

    /// <summary>A notice whose OK runs accept or, when the caller gives a cancel, a question with OK and cancel.</summary>
    public void Show(string msg, Action accept, Action cancel = null)
    {
        Open(msg, Localization.Get(AcceptKey), cancel != null ? Localization.Get(CancelKey) : null, accept, cancel);
    }

    /// <summary>A message with one button labelled acceptText.</summary>
    public void Show(string msg, string acceptText)
    {
        Open(msg, acceptText, null, null, null);
    }

    /// <summary>A message with one button labelled acceptText that runs accept.</summary>
    public void Show(string msg, string acceptText, Action accept)
    {
        Open(msg, acceptText, null, accept, null);
    }

    /// <summary>A question with both buttons labelled by the caller.</summary>
    public void Show(string msg, string acceptText, string cancelText, Action accept, Action cancel = null)
    {
        Open(msg, acceptText, cancelText, accept, cancel);
    }

    /// <summary>cancelText null means the one-button form: the cancel button is hidden.</summary>
    private void Open(string msg, string acceptText, string cancelText, Action accept, Action cancel)
    {
        labMsg.text = msg;
        labAccept.text = acceptText;
        bool hasCancel = cancelText != null;
        if (hasCancel)
            labCancel.text = cancelText;
        BtnCancel.SetActive(hasCancel);
        onAccept = accept;
        onCancel = cancel;
        root.SetActive(true);
    }

    private void ClickAccept(GameObject go)
    {
        Close(onAccept);
    }

    private void ClickCancel(GameObject go)
    {
        Close(onCancel);
    }

    /// <summary>Hides the box before running the action, so the action may open the box again.</summary>
    private void Close(Action action)
    {
        onAccept = null;
        onCancel = null;
        root.SetActive(false);
        if (action != null)
            action();
    }
}
