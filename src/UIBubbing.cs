/*
 * Shows a speech bubble over a role and pages through its lines, one per click. Open queues the
 * lines, blocks game control, places the bubble and shows the first line. When the queue runs out,
 * the bubble hides, control returns and the callback runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

public class UIBubbing : MonoBehaviour
{
    [SerializeField]
    private UILabel lab;
    [SerializeField]
    private GameObject btnNext;
    [SerializeField]
    private Transform pivot;
    [SerializeField]
    private GameObject root;

    Camera tk2dCam;
    Camera nguiCam;
    List<string> words;
    Action onFinished;
    RoleBase target;

    void Awake()
    {
        UIEventListener.Get(btnNext).onClick = ClickBtnNext;
    }

    void ClickBtnNext(GameObject btn)
    { 
        if (words.Count > 0)
        {
            lab.text = words[0];
            words.RemoveAt(0);
        }
        else
        {
            root.SetActive(false);
            btnNext.collider.enabled = false;
            GameUIControl.Instance.AllowControl();

            if (onFinished != null)
                onFinished();
        }
    }

    public void Open(RoleBase role, List<string> texts, Action callback)
    {
        // The next button's collider acts as the open flag: it is enabled from Open until the last
        // line is dismissed.
        if (btnNext.collider.enabled)
        {
            Debug.LogWarning("[Error] Too fast to invoke UIBubbing.Open()");
            return;
        }

        GameUIControl.Instance.NotAllowControl();
        root.SetActive(true);

        if (words == null)
            words = new List<string>();
        if (texts != null)
            words.AddRange(texts);
        onFinished = callback;
        target = role;
        nguiCam = UICamera.first.camera;
        tk2dCam = tk2dCamera.Instance.camera;
        // The head position goes from world to viewport space through the tk2d camera, then back
        // out through the NGUI camera, placing the bubble over the role on screen.
        Vector3 pos = tk2dCam.WorldToViewportPoint(target.GetHeadPos());
        pivot.position = nguiCam.ViewportToWorldPoint(pos);
        btnNext.collider.enabled = true;
        // With no lines queued, this closes the bubble at once and runs the callback.
        ClickBtnNext(btnNext);
    }
}
