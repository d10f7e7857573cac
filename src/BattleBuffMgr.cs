/*
 * Manages the battle effect objects kept as children of this singleton: buff templates, skill
 * effect animations, buff and abnormal-state effects, and prefabs loaded from asset bundles.
 * Lookups find a child by its name, and a child's name equals the name it was loaded under.
 * LoadPrefabs downloads missing bundles one at a time, and the loading flag makes overlapping Load
 * calls wait their turn. Skill animations are handed out and reset in place. Buff and
 * abnormal-state effects are cloned and detached, so the unload methods remove only the children
 * still under the manager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class BattleBuffMgr : MonoSingleton<BattleBuffMgr> {

    /// <summary>
    /// 被buff标记的prefab
    /// </summary>
    private List<BattleBuff> buffs;

    /// <summary>
    /// 是否预加载中
    /// </summary>
    private bool loading;

    private void Awake() {
        buffs = new List<BattleBuff>();
        // The list is filled only here, so it holds only the BattleBuff children present when
        // Awake runs. GetComponentsInChildren without includeInactive skips inactive objects, and
        // BattleBuffs that LoadPrefabs adds later never enter the list.
        buffs.AddRange(GetComponentsInChildren<BattleBuff>());
    }

    /// <summary>
    /// 按hashId返回未实例化的BattleBuff, 或直接返回null 
    /// </summary>
    /// <param name="buffId"></param>
    /// <returns></returns>
    public BattleBuff GetRawBuff(int buffId) {
        BattleBuff buff = null;
        // Returns the first cached BattleBuff whose HashId matches. It is the child itself, not a
        // copy, and null comes back when none matches.
        for(int i = 0, len = buffs.Count; i<len; i++) {
            buff = buffs[i];
            if(buff.HashId() == buffId) {
                return buff;
            }
        }
        return null;
    }

    /// <summary>
    /// 获取战斗技能特效特殊动画
    /// </summary>
    /// <param name="fxName"></param>
    /// <returns></returns>
    public SkillFxAnim GetSkillFxAnim(string fxName) {
        // Hands out the named child itself rather than a clone, with its children switched on. The
        // registered delete callback lets the animation switch them off again, so the same object
        // serves every later request.
        Transform fxTransform = transform.FindChild(fxName);
        if(fxTransform != null) {

            for(int i = 0, len = fxTransform.childCount; i < len; i++) {
                Transform t = fxTransform.GetChild(i);
                t.gameObject.SetActive(true);
            }
            SkillFxAnim skillFxAnim = fxTransform.GetComponent<SkillFxAnim>();
            if(skillFxAnim != null) {
                skillFxAnim.SetOnDelete(DeleteSkillFxAnim);
            }
            return skillFxAnim;
        }
        return null;
    }

    /// <summary>
    /// 不再使用的SkillFxAnim进入复用池中
    /// </summary>
    /// <param name="anim"></param>
    private void DeleteSkillFxAnim(SkillFxAnim anim) {
        // Puts each child back at local zero and hides it. The object stays under the manager,
        // ready for the next GetSkillFxAnim.
        Transform root = anim.transform;
        for(int i = 0, len = root.childCount; i < len; i++) {
            Transform t = root.GetChild(i);
            t.transform.localPosition = Vector3.zero;
            t.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// 获取buff动画
    /// </summary>
    /// <param name="fxName"></param>
    /// <returns></returns>
    public BuffFx GetBuffFxAnim(string fxName) {
        return GetPrefab<BuffFx>(fxName);
    }

    /// <summary>
    /// 获取异常状态动画
    /// </summary>
    /// <param name="fxName"></param>
    /// <returns></returns>
    public AbnormalStateFx GetAbnormalStateFxAnim(string fxName) {
        return GetPrefab<AbnormalStateFx>(fxName);
    }


    /// <summary>
    /// 克隆某BuffFx, 制作出可播放的实体
    /// </summary>
    /// <typeparam name="T">Component</typeparam>
    /// <param name="fxName">Fx</param>
    /// <returns></returns>
    private T GetPrefab<T>(string fxName) where T : MonoBehaviour {
        // Unlike GetSkillFxAnim, this clones the template. The clone keeps the template's name and
        // is moved to the scene root, so later unloads that search the manager's children never
        // touch it. The result is null when no child has that name or the clone lacks a T.
        Transform t = transform.FindChild(fxName);
        if(t != null) {
            GameObject g = Instantiate(t.gameObject) as GameObject;
            g.name = t.name;
            T b = g.GetComponent<T>();
            t = g.transform;
            t.parent = null;
            for(int i = 0, len = t.childCount; i < len; i++) {
                Transform temp = t.GetChild(i);
                temp.gameObject.SetActive(true);
            }
            return b;
        }
        return (T)((MonoBehaviour)null);
    }


    public GameObject GetPrefab(string prefabName) {
        Transform t = transform.FindChild(prefabName);
        if(t != null) {
            // Returns the stored child itself without instantiating it.
            return t.gameObject;
        } else {
            return null;
        }
    }


    /// <summary>
    /// 加载预设
    /// </summary>
    /// <param name="prefabName"></param>
    public void Load(string prefabName, Action callback) {
        // Wraps the single name in a list so both overloads share one coroutine.
        StartCoroutine(LoadPrefabs(new List<string>() { prefabName }, callback));

    }

    /// <summary>
    /// 加载预设
    /// </summary>
    /// <param name="prefabNames"></param>
    /// <returns></returns>
    public void Load(List<string> prefabNames, Action callback) {
        StartCoroutine(LoadPrefabs(prefabNames, callback));
    }

    /// <summary>
    /// 加载本次需要用到的BattleBuff
    /// </summary>
    /// <param name="prefabNames"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    private IEnumerator LoadPrefabs(List<string> prefabNames, Action callback) {
        // Waits one frame at a time while another load runs, so loads happen one after another and
        // never overlap.
        while(loading) {
            yield return 1;
        }
        loading = true;

        GameUIControl.Instance.ShowLoadMask(true);

        int i = 0;
        int len = prefabNames.Count;
        for(; i < len; i++) {
            string n = prefabNames[i];
            if(string.IsNullOrEmpty(n)) {
                continue;
            }
            // Names already present as children are skipped, so loading the same name twice adds
            // no duplicate.
            if(transform.FindChild(n) == null) {
                AssetBundle ab = null;
                string url = Paths.loadPath + n + ".unity3d";
                WWW www = new WWW(url);
                yield return www;
                // A failed download skips this name without logging, and the loop moves on to the
                // next one.
                if(!string.IsNullOrEmpty(www.error)) {
                    continue;
                }
                ab = www.assetBundle;
                if(ab == null) {
                    UnityEngine.Debug.LogError("[Error] is not a assetbundle, url = " + url);
                } else {
                    // The asset inside the bundle must carry the same name as the bundle file.
                    AssetBundleRequest rq = ab.LoadAsync(n, typeof(GameObject));
                    yield return rq;
                    if(rq.asset == null) {
                        UnityEngine.Debug.LogError("[Error] not find asset in assetbundle, url = " + url);
                    } else {
                        GameObject p = rq.asset as GameObject;
                        if(p != null) {
                            // AddChild puts a copy under this manager, and renaming it to n keeps
                            // FindChild lookups by name working.
                            GameObject g2 = NGUITools.AddChild(gameObject, p);
                            g2.name = n;

                            UnifiedChange.ResetShader(g2.transform);

                        } else {
                            UnityEngine.Debug.LogError("[Error] is not a game object, url = " + url);
                        }
                        // Unload(false) frees the bundle but keeps the objects already loaded from
                        // it.
                        ab.Unload(false);
                    }
                }
            }
        }

        // The callback runs while loading is still true and the mask still shows. A Load started
        // from inside the callback therefore waits until this coroutine finishes.
        yield return 1;
        if(callback != null) {
            callback();
        }
        GameUIControl.Instance.ShowLoadMask(false);
        loading = false;
    }

    /// <summary>
    /// 卸载预设, 指定预设名字
    /// </summary>
    /// <param name="prefabNames"></param>
    public void UnLoadPrefabs(List<string> prefabNames) {
        for(int i = 0, len = prefabNames.Count; i < len; i++) {
            string n = prefabNames[i];
            if(string.IsNullOrEmpty(n)) {
                continue;
            }
            Transform t = transform.FindChild(n);
            if(t != null) {
                Destroy(t.gameObject);
            }
        }
        // Runs after the named children have been destroyed, so their assets can be released.
        Resources.UnloadUnusedAssets();
    }


    /// <summary>
    /// 卸载所有预设,
    /// </summary>
    private void UnLoadPrefabs<T>() where T : MonoBehaviour {
        T[] prefabHolders = GetComponentsInChildren<T>();
        // Destroys every child object that carries a T, including templates loaded by LoadPrefabs;
        // detached clones from GetPrefab<T> are not children and are not touched.
        for(int i = prefabHolders.Length - 1; i >= 0; i--) {
            Destroy(prefabHolders[i].gameObject);
        }
    }

    /// <summary>
    /// 卸载所有实例化的预设
    /// </summary>
    public void UnLoadPrefabs() {
        // Removes the children of all three effect types in turn, then asks Unity to free assets
        // nothing references.
        UnLoadPrefabs<SkillFxAnim>();
        UnLoadPrefabs<BuffFx>();
        UnLoadPrefabs<AbnormalStateFx>();
        Resources.UnloadUnusedAssets();
    }
}
