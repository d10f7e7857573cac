/*
 * Static access point for the activity mall panel: Awake publishes this instance and OnDestroy
 * clears it, so Instance is null whenever no panel exists.
 */
using DG.Tweening;
using UnityEngine;

public class Panel_ActMall_Root:MonoBehaviour
{
    public static Panel_ActMall_Root Instance
    {
        get;
        private set;
    }

	public System.Collections.Generic.List<UIActMallItem> list;
	public UITable table;
	public UIViewport uiView;

	// Use this for initialization
	void Awake () {
        Instance = this;

    }

    void OnDestroy()
    {
        Instance = null;
    }
}
