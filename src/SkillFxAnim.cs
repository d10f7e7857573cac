/*
 * Base MonoBehaviour for skill effect animations. A caller configures it through chained setters,
 * then calls Play, which subclasses override with a coroutine running up to three particle phases:
 * XL placed on the user, DD cloned per target and aimed or moved toward it, SJ cloned and placed
 * on each target. Each phase plays a sound and restarts nested animators, particle systems and
 * trails; HitTarget reports and counts each hit, and Finished fires the completion callback once,
 * resets the count and passes the component to onDelete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System;

/// <summary>
/// 技能特写的父类
/// </summary>
public abstract class SkillFxAnim : MonoBehaviour {
	public enum TargetEnum {
		self,
		him
	};
    /// <summary>
    /// 最大命中次数
    /// </summary>
	public int maxHitTime { get; private set; }
    /// <summary>
    /// 当前命中次数
    /// </summary>
	public int curHitTimes { get; private set; }

	/// <summary>
	/// Picks the anchor used: bottom calls GetElvesBottomPos, mid GetElvesPos, top GetElvesTopPos.
	/// </summary>
	public enum ElvesPos {
		top,//头顶
		mid,//身体
		bottom//脚下
	};

	[SerializeField]
	protected ElvesPos posXL = ElvesPos.mid;
	[SerializeField]
	protected ElvesPos posDD = ElvesPos.mid;
	/// <summary>
	/// Anchor on each target where a DD system ends.
	/// </summary>
	[SerializeField]
	protected ElvesPos posDDEnd = ElvesPos.mid;
	[SerializeField]
	protected ElvesPos posSJ = ElvesPos.mid;
	/// <summary>
	/// Seconds the DD move tween takes when isDDMove is on.
	/// </summary>
	public float time = 1;
	[HideInInspector]
	protected float offsetRotation = (float)Math.PI / 4f;
	/// <summary>
	/// When on, each DD system moves to its end point and stops on arrival; when off, it only turns
	/// toward that point.
	/// </summary>
	[SerializeField]
	protected bool isDDMove = true;

	[SerializeField]
	protected ParticleSystem psXL;
	[SerializeField]
	protected ParticleSystem psDD;
	[SerializeField]
	protected ParticleSystem psSJ;

	[SerializeField]
	protected TargetEnum SJTarget;
	[SerializeField]
	protected bool isRotation;
	[SerializeField]
	protected bool isDamageOrBuff;

	/// <summary>
	/// Supplies the user and the target lists; released in OnDestroy.
	/// </summary>
	protected SkillFxInfo fxAnimInfo;
	private Action onFinished;
	private Action onHitTarget;
	private Action<SkillFxAnim> onDelete;

	/// <summary>
	/// Per-target systems: index 0 is the serialized system itself and the rest are clones; built
	/// by SetPsTwo or SetPsThree and nulled by the matching DestroyClone coroutine.
	/// </summary>
	List<ParticleSystem> psDDList;
	List<ParticleSystem> psSJList;

	void OnDestroy() {
		psXL = null;
		psDD = null;
		psSJ = null;
		
		if (tRenList != null) {
			tRenList.Clear();
			tRenList = null;
		}
		if (tRenTimeList != null) {
			tRenTimeList.Clear();
			tRenTimeList = null;
		}

		onFinished = null;
		onHitTarget = null;
		onDelete = null;
		
		if (fxAnimInfo != null) {
			fxAnimInfo.Release();
			fxAnimInfo = null;
		}
	}

	public SkillFxAnim SetInfo(SkillFxInfo info) {
		this.fxAnimInfo = info;
		return this;
	}

	public void SetOnDelete(Action<SkillFxAnim> callback) {
		onDelete = callback;
	}

	public SkillFxAnim SetOnHitTarget(Action callback) {
		onHitTarget = callback;
		return this;
	}

	public SkillFxAnim SetOnFinished(Action callback) {
		onFinished = callback;
		return this;
	}

	/// <summary>
	/// Sets how many HitTarget calls the subclass loops make before Finished.
	/// </summary>
	public SkillFxAnim SetMaxHitTimes(int hitTimes) {
		maxHitTime = hitTimes;
		return this;
	}

	public virtual void Play() {
		
	}

    /// <summary>
    /// 击打目标
    /// </summary>
    protected void HitTarget() {
		// The callback runs before the increment, so during it curHitTimes equals the number of
		// earlier hits.
		if (onHitTarget != null) {
			onHitTarget();
		}
		++curHitTimes;
	}

    /// <summary>
    /// 播放完成
    /// </summary>
    protected void Finished() {
		if (onFinished != null) {
			onFinished();
			// Cleared so a repeated Finished cannot fire it twice; onDelete is kept and runs on
			// every call.
			onFinished = null;
		}
		// Resetting the count lets Play run again on the same component.
		curHitTimes = 0;

		if (onDelete != null) {
			onDelete(this);
		}
	}
    /// <summary>
    /// 设置XL的位置
    /// </summary>
	protected void SetPsOne() {
        // Any exception in the XL phase is logged as a warning and SetPsOne returns normally; the
        // DD and SJ phases have no such guard.
        try {
            switch (posXL) {
                case ElvesPos.bottom:
                    psXL.transform.position = fxAnimInfo.user.GetControl().GetElvesBottomPos();
                    break;
                case ElvesPos.mid:
                    psXL.transform.position = fxAnimInfo.user.GetControl().GetElvesPos();
                    break;
                case ElvesPos.top:
                    psXL.transform.position = fxAnimInfo.user.GetControl().GetElvesTopPos();
                    break;
                default:
                    break;
            }
            // Shifts z by +0.1 for a left-side user and -0.1 otherwise; SetPsSJ uses the same rule
            // for targets and SetPsDD the opposite sign.
            float offset = -0.1f;
            if (fxAnimInfo.user.left) {
                offset = 0.1f;
            }
            Vector3 temp = psXL.transform.position;
            temp.z += offset;
            psXL.transform.position = temp;
            psXL.Play();

            //播放声音
            ChooseSound("XL");
            // The coroutine waits a frame first, so trails zeroed by the FindChildAndPlay call
            // below in this frame are restored on the next.
            StartCoroutine(BackTrailRenderTime());
            FindChildAndPlay(psXL.transform);
        }
        catch (Exception ex) {
            Debug.LogWarning(ex.ToString());
        }
	}

	/// <summary>
	/// 设置DD的位置
	/// </summary>
	protected void SetPsTwo() {
		switch (posDD) {
			case ElvesPos.bottom:
				psDD.transform.position = fxAnimInfo.user.GetControl().GetElvesBottomPos();
				break;
			case ElvesPos.mid:
				psDD.transform.position = fxAnimInfo.user.GetControl().GetElvesPos();
				break;
			case ElvesPos.top:
				psDD.transform.position = fxAnimInfo.user.GetControl().GetElvesTopPos();
				break;
			default:
				break;
		}

		// The serialized system is positioned before cloning, so Instantiate copies that position
		// to each clone; three targets give psDD plus two clones.
		List<LeftPairTarget> ls = GetTarget();
		psDDList = new List<ParticleSystem>();
		psDDList.Add(psDD);
		for (int i = 1; i < ls.Count; i++) {
			ParticleSystem newPS = (ParticleSystem)Instantiate(psDD);
			psDDList.Add(newPS);
		}

		for (int i = 0; i < ls.Count; i++) {
			SetPsDD(psDDList[i], ls[i]); 
		}
		//播放声音
		ChooseSound("DD");
	}

	private void SetPsDD(ParticleSystem ps, LeftPairTarget target) {
		ps.transform.LookAt(target.GetControl().transform.position);
		ps.transform.Rotate(Vector3.right, -90f, Space.Self);
		
		// For the end point the sign is reversed: -0.1 in z when the target is on the left.
		float offset = 0.1f;
		if (target.left) {
			offset = -0.1f;
		}
		Vector3 endPos = new Vector3();
		switch (posDDEnd) {
			case ElvesPos.bottom:
				endPos = target.GetControl().GetElvesBottomPos();
				break;
			case ElvesPos.mid:
				endPos = target.GetControl().GetElvesPos();
				break;
			case ElvesPos.top:
				endPos = target.GetControl().GetElvesTopPos();
				break;
			default:
				break;
		}
		endPos.z += offset;

		ps.Play();

        StartCoroutine(BackTrailRenderTime());

        if (isDDMove) {
            // Linear move over time seconds; stopping on completion is what ends the subclasses'
            // isPlaying wait on psDD.
            Tweener tw = ps.transform.DOMove(endPos, time);
            tw.SetEase(Ease.Linear);
            tw.OnComplete(() => {
                ps.Stop();
            });
        } else {
            ps.transform.LookAt(endPos);
        }
        FindChildAndPlay(ps.transform);
	}

	/// <summary>
	/// 设置SJ的位置
	/// </summary>
	protected void SetPsThree() {
		
		List<LeftPairTarget> ls = GetTarget();
		// Same cloning scheme as SetPsTwo, but each system, the original included, is positioned
		// per target in SetPsSJ.
		psSJList = new List<ParticleSystem>();
		psSJList.Add(psSJ);
		for (int i = 1; i < ls.Count; i++) {
			ParticleSystem newPS = (ParticleSystem)Instantiate(psSJ);
			psSJList.Add(newPS);
		}

		for (int i = 0; i < ls.Count; i++) {
			SetPsSJ(psSJList[i], ls[i]);
		}
        //播放声音
        ChooseSound("SJ");
	}

	private void SetPsSJ(ParticleSystem ps, LeftPairTarget target) {
		switch (posSJ) {
			case ElvesPos.bottom:
				ps.transform.position = target.GetControl().GetElvesBottomPos();
				break;
			case ElvesPos.mid:
                ps.transform.position = target.GetControl().GetElvesPos();
				break;
			case ElvesPos.top:
                ps.transform.position = target.GetControl().GetElvesTopPos();
				break;
			default:
				break;
		}
		float offset = -0.1f;
		if (target.left) {
			offset = 0.1f;
		}
		Vector3 temp = ps.transform.position;
		temp.z += offset;
		ps.transform.position = temp;
		ps.Play();
        StartCoroutine(BackTrailRenderTime());
        FindChildAndPlay(ps.transform);
	}
    /// <summary>
    /// 处理一下TR，例如把层级调到最高，把材质球从UI转到默认
    /// </summary>
    /// <param name="tree"></param>
    private void FindChildAndPlay(Transform tree) {
        // Depth-first: children are handled before their parent, so the whole hierarchy is reset
        // and restarted.
        if (tree.childCount > 0) {
            for (int i = 0; i < tree.childCount; i++) {
                FindChildAndPlay(tree.GetChild(i));
            }
        }
        UnifiedChange.ResetShader(tree.transform);
        var tAnimator = tree.GetComponent<Animator>();
        var tPs = tree.GetComponent<ParticleSystem>();
        var tTr = tree.GetComponent<TrailRenderer>();
        if (tAnimator != null)
            tAnimator.Play(0, 0, 0);
        if (tPs != null)
            tPs.Play();
        if (tTr != null) {
            // The trail's time is saved and set to 0 so the trail starts with no length;
            // BackTrailRenderTime restores it a frame later.
            tRenTimeList.Add(tTr.time);
            tRenList.Add(tTr);
            tTr.time = 0f;
        }
    }

    /// <summary>
    /// Parallel lists: the saved time at each index belongs to the trail at the same index.
    /// </summary>
    List<TrailRenderer> tRenList = new List<TrailRenderer>();
    List<float> tRenTimeList = new List<float>();
    private IEnumerator BackTrailRenderTime() {
        // Waits one frame, then restores each recorded trail and reactivates its object; when
        // several of these run in one frame, the first restores all and the rest find empty lists.
        yield return 1;
        for (int i = 0; i < tRenList.Count; i++)
        {
            tRenList[i].time = tRenTimeList[i];
            tRenList[i].gameObject.SetActive(true);
        }
        tRenList.Clear();
        tRenTimeList.Clear();
    }

    /// <summary>
    /// 取目标
    /// </summary>
    protected List<LeftPairTarget> GetTarget() {
		// Priority is damage, then buff, then abnormal-state targets; null when all three are
		// empty.
		if (fxAnimInfo.dmgTargets.Count != 0) {
			return fxAnimInfo.dmgTargets;
		}
		if (fxAnimInfo.bufTargets.Count != 0) {
			return fxAnimInfo.bufTargets;
		}
		if (fxAnimInfo.abnTargets.Count != 0) {
			return fxAnimInfo.abnTargets;
		}
		return null;
	}

	#region 音效处理
	/// <summary>
	/// Looks the skill type up by this GameObject's name. For SJ, zhuaList is checked first, then
	/// daoList, then the SJ-to-XL mapping played on the XL channel, and finally the type
	/// dictionary; nothing plays when none matches.
	/// </summary>
	void ChooseSound(string phase)//选择音效//0.高飞；1.蓄力；2.突进；3.远程范围；zhua爪击；dao 刀光；以象形文字命名
	{
		BattleProp skilltype = SkillTypeData.GetSkilTypeData(this.name);
		switch (phase) {
			case "XL":
				if (SkillTypeData.dicSoundXL.ContainsKey(skilltype)) {
					ResourceMgr<AudioClip, AudioManager>.Instance.SkillXLPlay(SkillTypeData.dicSoundXL[skilltype]);
				}
				break;
			case "DD":
				if (SkillTypeData.dicSoundDD.ContainsKey(skilltype)) {
					ResourceMgr<AudioClip, AudioManager>.Instance.SkillDDPlay(SkillTypeData.dicSoundDD[skilltype]);
				}
				break;
			case "SJ":
				if (SkillTypeData.zhuaList.IndexOf(this.name) != -1) {
					ResourceMgr<AudioClip, AudioManager>.Instance.SkillSJPlay(BattleSound.ClawSJ);
				} else if (SkillTypeData.daoList.IndexOf(this.name) != -1) {
					ResourceMgr<AudioClip, AudioManager>.Instance.SkillSJPlay(BattleSound.DaoSJ);
				} else if (SkillTypeData.HasSJ2XL(this.name) != BattleSound.Empty) {
                    ResourceMgr<AudioClip, AudioManager>.Instance.SkillXLPlay(SkillTypeData.HasSJ2XL(this.name));
                } else if (SkillTypeData.dicSoundSJ.ContainsKey(skilltype)) {
					ResourceMgr<AudioClip, AudioManager>.Instance.SkillSJPlay(SkillTypeData.dicSoundSJ[skilltype]);
				}
				break;
			default:
				break;
		}
	}
	#endregion 音效处理

	#region remove ps
	protected IEnumerator DestroyClonePsDD() {
		// Destroys from the last index down to 1, keeping index 0, the serialized psDD; with three
		// entries it removes indices 2 and 1. All work happens before the single yield.
		int i = psDDList.Count - 1;
		while (i > 0) {
			ParticleSystem ps = psDDList[i];
			psDDList.Remove(ps);
			Destroy(ps.gameObject);
			--i;
		}
		psDDList = null;
		yield return null;
	}

	protected IEnumerator DestroyClonePsSJ() {
		int i = psSJList.Count - 1;
		while (i > 0) {
			ParticleSystem ps = psSJList[i];
			psSJList.Remove(ps);
			Destroy(ps.gameObject);
			--i;
		}
		psSJList = null;
		yield return null;
	}
	#endregion remove ps
}
