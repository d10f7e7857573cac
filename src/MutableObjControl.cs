using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A loaded map object (added by MapManager to the instance of its view): its tile, its saved
/// state (ItemLoadData) and what happens when it is asked, stepped on, smashed or pushed.
/// </summary>
public class MutableObjControl : MonoBehaviour
{
    public MutableObjBase fixedData;
    public ItemLoadData loadData;
    public int tX;
    public int tY;
    public tk2dSprite mSprite;

    private bool bTriggered;

    /// <summary>Places the object at its saved tile (fromSave) or its default tile, shown as its load state says.</summary>
    public void Init(bool fromSave)
    {
        mSprite = GetComponent<tk2dSprite>();
        if (mSprite == null)
            mSprite = GetComponentInChildren<tk2dSprite>();
        if (fromSave && loadData != null)
        {
            tX = loadData.x;
            tY = loadData.y;
        }
        else
        {
            tX = fixedData.defX;
            tY = fixedData.defY;
        }
        SetPos();
        gameObject.SetActive(loadData == null || loadData.loadState == LoadState.LoadAndActive);
    }

    private void SetPos()
    {
        MapManager mm = MapManager.Instance;
        if (mm != null && mm.currMap.eventMap != null)
            transform.position = mm.GetMapNodeWorldPos(tX, tY, 9);
    }

    private bool IsShown()
    {
        return this != null && gameObject.activeInHierarchy;
    }

    /// <summary>Asked with A from the neighbouring tile (every kind but pressure/event nodes stepped on).</summary>
    public bool CheckAsk(int x, int y)
    {
        return IsShown() && tX == x && tY == y;
    }

    /// <summary>Event nodes can be walked over; all other objects block their tile.</summary>
    public bool CheckCollision(int x, int y)
    {
        return IsShown() && fixedData.mType != MutObjType.EventNode && tX == x && tY == y;
    }

    public bool CheckTrigger(int x, int y)
    {
        return IsShown() && tX == x && tY == y;
    }

    /// <summary>An event node that has been stepped on vanishes on the next step.</summary>
    public bool IsDisappear()
    {
        return IsShown() && bTriggered;
    }

    /// <summary>Asking an event node sends its mission param.</summary>
    public void AskEvent()
    {
        SendTaskParam();
    }

    /// <summary>Stepping on an event node sends its mission param once.</summary>
    public void TriggerEvent()
    {
        if (bTriggered)
            return;
        bTriggered = true;
        SendTaskParam();
    }

    private void SendTaskParam()
    {
        if (fixedData.taskID > 0 && MissionManager.Instance != null)
            MissionManager.Instance.SendParam(new MissionParam() { hashId = fixedData.taskID });
    }

    /// <summary>Taken, opened or broken: hidden and not loaded again.</summary>
    public void Disable()
    {
        if (loadData != null)
            loadData.loadState = LoadState.DoNotLoad;
        gameObject.SetActive(false);
    }

    /// <summary>The break: done is called on the next frame, then the caller hides the object.</summary>
    public void PlayAnim(Action done)
    {
        LogicHelper.WaitFor(done);
    }

    /// <summary>Slides one tile by (dx, dy) over a walk step, then calls done.</summary>
    public void Move(int dx, int dy, Action done)
    {
        StartCoroutine(MoveIn(dx, dy, done));
    }

    private IEnumerator MoveIn(int dx, int dy, Action done)
    {
        Vector3 from = transform.position;
        tX += dx;
        tY += dy;
        MapManager mm = MapManager.Instance;
        Vector3 to = mm.currMap.eventMap != null ? mm.GetMapNodeWorldPos(tX, tY, 9) : from;
        float t = 0;
        while (t < PlayTweenTime.walk)
        {
            t += Time.deltaTime;
            transform.position = Vector3.Lerp(from, to, Mathf.Clamp01(t / PlayTweenTime.walk));
            yield return null;
        }
        transform.position = to;
        SaveData();
        if (done != null)
            done();
    }

    /// <summary>Keeps the tile in the save (GameData.BeforeSave through MapManager.SaveMutObj).</summary>
    public void SaveData()
    {
        if (this == null || loadData == null)
            return;
        loadData.x = tX;
        loadData.y = tY;
    }
}
