/*
 * Scene component that shows door plate labels and forwards door plate lookups to a
 * DoorPlateDataMgr asset. Setlab stores the text and restarts the SetLab2 coroutine. SetLab2 waits
 * until the area transition panel and the loading panel are both hidden, then either replays the
 * existing door plate panel's tweens or loads the panel first. ShowLab holds the text while it is
 * shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;

public class DoorPlateManager : MonoBehaviour
{
    public static string currAreaStr = string.Empty;

    public static DoorPlateManager Instance { get; private set; }

    [SerializeField]
    private DoorPlateDataMgr dataMgr;

    private GameObject Quad;

    private string lab = string.Empty;

    public DoorPlateItem doorItem { get; private set; }

    public string ShowLab { get; private set; }

    void Start()
    {
        // Instance is set only here, so access through it before Start finds null; the transition
        // panel reference is also taken from AreaTransition at this point.
        Quad = AreaTransition.Instance.panel.gameObject;
        ShowLab = string.Empty;
        Instance = this;
    }

    public void Setlab(string lab)
    {
        // Stopping by name before starting means a new label cancels any wait still pending for an
        // older one; string-based start and stop must use the same name.
        StopCoroutine("SetLab2");

        this.lab = lab;
        StartCoroutine("SetLab2");

    }

    IEnumerator SetLab2()
    {
        // Polled every 0.1 s, so the label appears only after the transition quad is hidden and
        // then the loading panel is no longer in use.
        while (Quad.activeSelf)
        {
            yield return new WaitForSeconds(0.1f);
        }
        while (GameUIControl.Instance.ldPanel.bUse)
        {
            yield return new WaitForSeconds(0.1f);
        }

        ShowLab = this.lab;

        // An existing panel is hidden, its tweens rewound, and its color set by map area before
        // both tweens play forward again.
        if (UISingleton<Panel_DoorPlateShow>.Instance != null)
        {
            Panel_DoorPlateShow ddp = UISingleton<Panel_DoorPlateShow>.Instance;
            ddp.root.SetActive(false);
            ddp.Reset();
            if(TransferManager.Instance.currMapArea == MapAreaType.TM_Machinery)
            {
                ddp.root_sp.color = Color.black;
            }
            else
            {
                ddp.root_sp.color = Color.white;
            }
            ddp.ta.SetOnFinished(CallBack);

            // SetLab registers the alpha tween's finish handler again; when the fade ends, it
            // clears those callbacks, hides the root and empties ShowLab.
            ddp.SetLab(lab, ()=>
                {
                    ddp.ta.onFinished.Clear();
                    ddp.root.SetActive(false);
                    ShowLab = string.Empty;
                });

            ddp.root.SetActive(true);
            ddp.tp.PlayForward();
            ddp.ta.PlayForward();
        }
        else
        {
            // With no panel instance yet, the panel is loaded after 0.3 s and the label is set
            // from the load callback; that finish handler only hides the root.
            yield return new WaitForSeconds(0.3f);

            GameUIControl.Instance.LoadUINoMaskNP(GameUIType.Panel_DoorPlateTips, (go) => 
            {
                Panel_DoorPlateShow pd = go.GetComponent<Panel_DoorPlateShow>();
                pd.SetLab(lab, () => 
                {
                    pd.root.SetActive(false);
                });
            });
        }
    }

    /// <summary>
    /// The three lookups pass straight through to the data asset assigned in the inspector.
    /// </summary>
    public DoorPlateItem GetDoorPlateById(int doorId)
    {
        return dataMgr.GetDoorPlateById(doorId);
    }

    public DoorPlateItem GetDoorPlateByAreaAndEventId(GameAreaType type, int eventId)
    {
        return dataMgr.GetDoorPlateByAreaAndEventId(type, eventId);
    }

    public DoorPlateItem GetDoorPlateByType(GameAreaType type)
    {
        return dataMgr.GetDoorPlateByType(type);
    }

    public void CallBack()
    {

    }
}
