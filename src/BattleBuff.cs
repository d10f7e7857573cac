/*
 * Base component for a status buff that lives as a child object under the creature it affects.
 * Create clones a template registered in BattleBuffMgr under the given parent. The local-battle
 * overload also records player, side and bag index, so LTarget can find the creature through
 * LBattleMgr instead of the hierarchy. Subclasses override the Affect, Tick, End, Refresh and
 * Overlap hooks in plain, L-prefixed and callback forms. The base Tick forms only decrement
 * lifeTime, and IsDead reports expiry once it reaches 0.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public abstract class BattleBuff : MonoBehaviour {
    [SerializeField] private int hashId;
    [SerializeField] private Attach attachType;
    [SerializeField] protected int lifeTime;
    [SerializeField] private BattlePhase affectTrigger = BattlePhase.AfterAttach;
    [SerializeField] private BattlePhase tickTrigger = BattlePhase.AfterAttach;
    [SerializeField] private BattlePhase endTrigger = BattlePhase.AfterAttach;
    /// <summary>
    /// Set in the inspector; the accessors below return copies, so callers cannot change these
    /// lists.
    /// </summary>
    [SerializeField] private List<int> toCancel;
    [SerializeField] private List<int> toCover;
    [SerializeField] private List<string> iconNames;
    [SerializeField] private string fxName;
    /// <summary>
    /// Non is an alias of None, so both names share one value.
    /// </summary>
    public enum Attach
    {
        Auto,
        Refresh,
        Overlap,
        None,
        Non = None
    }
    /// <summary> 只用于本地对战 </summary>
    protected NetworkPlayer playerId { get; private set; }
    /// <summary> 只用于本地对战 </summary>
    protected bool teamLeft { get; private set; }
    /// <summary> 只用于本地对战 </summary>
    protected int inBagIndex { get; private set; }

    void OnDestroy()
    {
        Release();
    }
    /// <summary>
    /// Clears and drops the lists; the list accessors pass these to AddRange, so they are not
    /// usable after Release.
    /// </summary>
    protected void Release()
    {
        if (toCancel != null)
        {
            toCancel.Clear();
            toCancel = null;
        }
        if (toCover != null)
        {
            toCover.Clear();
            toCover = null;
        }
        if (iconNames != null)
        {
            iconNames.Clear();
            iconNames = null;
        }
    }
    /// <summary>
    /// Finds the nearest BattlePkm on this object or its parents, so it depends on Create having
    /// parented the buff under the creature.
    /// </summary>
    public BattlePkm Target()
    {
        return GetComponentInParent<BattlePkm>();
    }
    /// <summary> 只用于本地对战 </summary>
    public LBattlePkm LTarget()
    {
        // Returns null outside a local battle, when no LBattleMgr instance exists.
        if (MonoSingleton<LBattleMgr>.Instance == null) return null;
        return MonoSingleton<LBattleMgr>.Instance.GetPkmInTeam(playerId, teamLeft, inBagIndex);
    }
    public string FxName()
    {
        return fxName;
    }
    public int LifeTime()
    {
        return lifeTime;
    }
    public int HashId()
    {
        return hashId;
    }
    public Attach AttachType()
    {
        return attachType;
    }
    public BattlePhase EndTrigger()
    {
        return endTrigger;
    }
    public BattlePhase AffectTrigger()
    {
        return affectTrigger;
    }
    public BattlePhase TickTrigger()
    {
        return tickTrigger;
    }
    public List<int> ToCancel()
    {
        List<int> newArray = new List<int>();
        newArray.AddRange(toCancel);
        return newArray;
    }
    public List<int> ToCover()
    {
        List<int> newArray = new List<int>();
        newArray.AddRange(toCover);
        return newArray;
    }
    public List<string> IconNames()
    {
        List<string> newArray = new List<string>();
        newArray.AddRange(iconNames);
        return newArray;
    }

    public static BattleBuff Create(int buffId, Transform parent)
    {
        BattleBuff raw = MonoSingleton<BattleBuffMgr>.Instance.GetRawBuff(buffId);
        if (raw == null)
        {
            Debug.LogWarning("[Error] buffId = " + buffId);
            return null;
        }
        // The clone is reset to identity under parent and given the template's name, replacing the
        // name Unity gives a clone.
        GameObject buffObj = Instantiate(raw.gameObject) as GameObject;
        Transform buffTra = buffObj.transform;
        buffTra.parent = parent;
        buffTra.localPosition = Vector3.zero;
        buffTra.localRotation = Quaternion.identity;
        buffTra.localScale = Vector3.one;
        buffTra.name = raw.name;
        return buffObj.GetComponent<BattleBuff>();
    }
    public static BattleBuff Create(int buffId, Transform parent, bool left, int index, NetworkPlayer id)
    {
        BattleBuff raw = MonoSingleton<BattleBuffMgr>.Instance.GetRawBuff(buffId);
        if (raw == null)
        {
            Debug.LogWarning("[Error] buffId = " + buffId);
            return null;
        }
        GameObject buffObj = Instantiate(raw.gameObject) as GameObject;
        Transform buffTra = buffObj.transform;
        buffTra.parent = parent;
        buffTra.localPosition = Vector3.zero;
        buffTra.localRotation = Quaternion.identity;
        buffTra.localScale = Vector3.one;
        buffTra.name = raw.name;
        BattleBuff battleBuff = buffObj.GetComponent<BattleBuff>();
        battleBuff.teamLeft = left;
        battleBuff.inBagIndex = index;
        battleBuff.playerId = id;
        return battleBuff;
    }

    /// <summary>
    /// A buff with lifeTime 2 survives one Tick (1) and is dead after the second (0).
    /// </summary>
    public bool IsDead()
    {
        return lifeTime <= 0;
    }

    public virtual void Affect() { }
    public virtual void Tick() { lifeTime--; }
    public virtual void End() { }
    public virtual void Refresh(BattleBuff same) { }
    public virtual void Overlap(BattleBuff same) { }

    public virtual void LAffect() { }
    public virtual void LTick() { lifeTime--; }
    public virtual void LEnd() { }
    public virtual void LRefresh(BattleBuff same) { }
    public virtual void LOverlap(BattleBuff same) { }

    /// <summary>
    /// The base callback forms never invoke callback, so an override decides when, or whether, to
    /// call it.
    /// </summary>
    public virtual void Affect(Action callback) { }
    public virtual void Tick(Action callback) { lifeTime--; }
    public virtual void End(Action callback) { }
    public virtual void LAffect(Action callback) { }
    public virtual void LTick(Action callback) { lifeTime--; }
    public virtual void LEnd(Action callback) { }
}
