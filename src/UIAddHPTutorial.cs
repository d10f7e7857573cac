/*
 * Overlay for the healing tutorial. ShowTip dims the screen with a filter around one button, moves
 * the finger onto it and sets the tip text. Step 1 targets button A on Panel_Control; steps 2 and
 * 3 target the accept button of the confirmation box, so that box must already be showing. HideAll
 * removes the overlay between steps.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIAddHPTutorial : UISingleton<UIAddHPTutorial>
{
    [SerializeField]
    private GameObject filterPrefab;

    [SerializeField]
    private GameObject container;

    [SerializeField]
    private Transform finger;

    [SerializeField]
    private GameObject tips1;

    [SerializeField]
    private UILabel tipsLabel;

    UIFilter filter;

    /// <summary>
    /// Indexed by step minus one: step 1 uses k8297, and steps 2 and 3 both use k8298.
    /// </summary>
    List<string> tipLabellist = new List<string>()
    {
        "k8297",
        "k8298",
        "k8298",
    };

    /// <summary>
    /// Shows the container when state is false and hides it when state is true.
    /// </summary>
    public void EnableInput(bool state)
    {
        container.SetActive(!state);
    }

    public void ShowTip(int steps)
    {
        if (filter == null)
        {
            // Created once under root and reused for every later step.
            filter = NGUITools.AddChild(root, filterPrefab).GetComponent<UIFilter>();
        }
        UIWidget widget = null;
        switch (steps)
        {
            // for use
            case 1:
                widget = GetOne();
                break;
            // for open db
            case 2:
                widget = GetTwo();
                break;
            // for click yes
            case 3:
                widget = GetTwo();
                break;
            default:
                break;
        }

        filter.gameObject.SetActive(true);
        filter.UpdatePanel(widget);
        UpdateTips(steps);
        finger.gameObject.SetActive(true);
        finger.transform.position = widget.transform.position;
    }

    UIWidget GetOne()
    {
        return Panel_Control.Instance.btnA.GetComponent<UIWidget>();
    }

    UIWidget GetTwo()
    {
        return UISingleton<UIConfirmationBox>.Instance.BtnAccept.GetComponent<UIWidget>();
    }

    void UpdateTips(int step)
    {
        // The extra tip object is shown only for step 1.
        tips1.gameObject.SetActive(step <= 1);
        tipsLabel.text = Localization.Get(tipLabellist[step-1]);
    }

    /// <summary>
    /// filter is created only in ShowTip, so ShowTip must run before this method.
    /// </summary>
    public void HideAll()
    {
        finger.gameObject.SetActive(false);
        filter.gameObject.SetActive(false);
        tips1.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        root = null;
        _instance = null;
        filter = null;
    }
}
