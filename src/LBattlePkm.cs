/*
 * Models one creature in a networked, turn-based battle: its stats, health, skill use counts,
 * abnormal state, stat ranks and buffs, and the animations that show them. Many setters change
 * local state and then push the new value through the RPCInBattle singleton, keyed by playerId and
 * inBagIndex. Play is the hub for animation: it sets anim, drives the FightElvesControl
 * controller, and puts anim back to Idle when done, which ApplyDmgs waits on. Buffs are BattleBuff
 * components under a per-creature bufsRoot object, so attaching, querying, ticking and ending
 * buffs all walk that object's children. Play(Enter) creates or reuses the controller and clears
 * inBag; Play(Exit) or Play(Dead) tears that down again.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class LBattlePkm {

	public const int TexGroupId = 99891;
	public int[] appendNum = new int[12];
	// 如果 左/右 玩家在同一屏幕上使用两只相同的精灵 , 需要检查这里的修改是否有副作用
	[HideInInspector]
	public Dictionary<int , BattleProp> changgeSkillAttr = new Dictionary<int ,BattleProp>() ;
	[HideInInspector]
	public List<Dictionary<int , BattleProp>> changeSkillAttrBuffList = new List<Dictionary<int ,BattleProp>>() ;
	
	#region property
	public NetworkPlayer playerId { get; private set; }
	public int pkmId { get; private set; }
	public string icon { get; private set; }
	public string image { get; private set; }
	public string pkmName { get; private set; }
	public int attribute { get; private set; }
	public bool teamLeft { get; private set; }
	public int inBagIndex { get; private set; }
	/// <summary>
	/// The local player's creature is always on the left of the screen; any other creature is on
	/// the left when its teamLeft matches RoomMgr.left.
	/// </summary>
	public bool sceneLeft {
		get {
			return playerId == Network.player ? true : teamLeft == RoomMgr.left;
		}
	}
	public int sceneIndex { get; private set; }
	public int level { get; private set; }
	public int health { get; private set; }
	public int maxHealth { get; private set; }
	public bool deaded { get { return health <= 0; } }
	/// <summary>
	/// Starts true and only becomes false when the Enter animation finishes, so SetHealth and
	/// ChangeHP do nothing until the creature is on the field.
	/// </summary>
	public bool inBag { get; private set; }
	public int attack { get { return GetAbility(Abilities.Attack); } }
	public int defence { get { return GetAbility(Abilities.Defence); } }
	public int specificAttack { get { return GetAbility(Abilities.SpecificAttack); } }
	public int specificDefence { get { return GetAbility(Abilities.SpecificDefence); } }
	public int speed { get { return GetAbility(Abilities.Speed); } }
	/// <summary>
	/// Set when Sleep is applied and cleared to 0 by any other state; each change is synced through
	/// SetSleepCounter.
	/// </summary>
	public int sleepCounter { get; private set; }
	public bool actionAble { get; private set; }
	public bool skillAble { get; private set; }
	public bool switchAble { get; private set; }
	public List<SkillData> skills { get; private set; }
	public PkmAnims anim { get; private set; }
	public AbnormalState abnormal { get; private set; }
	public FightElvesControl controller { get; private set; }
	/// <summary>
	/// Read and then reset to -1 by the Attack animation, so it must be set before each
	/// Play(PkmAnims.Attack).
	/// </summary>
	public int targetSceneIndex { get; set; }
	#endregion

	#region change value
	/// <summary>
	/// Stat rank changes; GetAbility scales stats by them, and they are replaced with a fresh
	/// instance whenever the creature leaves the field.
	/// </summary>
	private ModifyRanks modifyRanks;
	private DaldedorAbility ability;
	/// <summary>
	/// Parent of every BattleBuff on this creature; all buff queries read its children, so it must
	/// exist before any buff method runs.
	/// </summary>
	private Transform bufsRoot;
	#endregion

	/// <summary>
	/// If data is null the constructor only logs and returns, leaving skills, bufsRoot and the
	/// other fields unset.
	/// </summary>
	public LBattlePkm (LPkmData data) {
		if (data == null) {
			Debug.LogWarning ("[Error]");
			return;
		}

		playerId = data.GetPlayerId ();
		pkmId = data.hashId;
		inBagIndex = data.bagIndex;
		teamLeft = MonoSingleton<RPCInRoom>.Instance.GetPlayerNode (playerId).left;
		inBag = true;
		sceneIndex = data.sceneIndex;
		level = data.level;
		actionAble = true;
		skillAble = true;
		switchAble = true;
		abnormal = AbnormalState.None;

		// Ability and skills are cloned, so changes in battle do not alter the LPkmData passed in.
		ability = data.ability == null ? new DaldedorAbility () : data.ability.Clone ();
		health = ability.health;
		maxHealth = health;
		modifyRanks = new ModifyRanks ();

		skills = new List<SkillData>();
		if (data.skills != null) {
			for (int i = 0, imax = data.skills.Count; i < imax; i++) {
				skills.Add(data.skills[i].Clone());
			}
		}

		DaldedorDataInDB m = DaldedorMgr.Instance.GetDaldedorDataInDB(pkmId);
		if (m != null) {
			icon = m.icon;
			// A creature shown on the left uses the back image.
			image = sceneLeft ? m.imageBack : m.image;
			pkmName = m.GetName();
			attribute = m.battleAttribute;
		}
		else {
			Debug.LogWarning ("[Error] pkmId = " + pkmId);
		}

		// Named from pkmName, which is still null if the database lookup above failed.
		bufsRoot = new GameObject (string.Format ("{0}_bufs", pkmName)).transform;
	}
	
	/// <summary>
	/// Destroys the buff root and all buffs under it, and drops the skills and controller; the
	/// object should not be used afterwards.
	/// </summary>
	public void Release () {
		if (bufsRoot != null) {
			UnityEngine.Object.Destroy (bufsRoot.gameObject);
			bufsRoot = null;
		}

		if (skills != null) {
			skills.Clear ();
			skills = null;
		}

		if (controller != null) {
			controller = null;
		}
	}

	/// <summary>
	/// Applies the same change to every skill and syncs the count ChangTimes returns for each.
	/// </summary>
	public void ChangePP(int amount) {
		for (int i = 0, imax = skills.Count; i < imax; i++) {
			SkillData s = skills[i];
			int remainTimes = s.ChangTimes(amount);
			MonoSingleton<RPCInBattle>.Instance.SyncPkmSkillTimes(playerId, inBagIndex, s.hashId, remainTimes);
		}
	}

	/// <summary>
	/// Sets health without clamping or syncing, then redraws the HP bar; ignored while the creature
	/// is in the bag.
	/// </summary>
	public void SetHealth(int health) {
		if (inBag) {
			return;
		}

		if (anim == PkmAnims.HPBar) {
			Debug.LogWarning ("[Error] already playing hp bar anim");
		}
		this.health = health;
		Play(PkmAnims.HPBar, null);
	}

	public void ChangeHP(int amount) {
		if (inBag) {
			return;
		}

		if (anim == PkmAnims.HPBar) {
			Debug.LogWarning ("[Error] already playing hp bar anim");
		}
		// Clamped to [0, maxHealth]: health 90, max 100, amount +30 gives 100; amount -120 gives
		// 0. A positive amount also plays the recover sound.
		health = Mathf.Clamp(health + amount, 0, maxHealth);
		if (amount > 0) {
			ResourceMgr<AudioClip, AudioManager>.Instance.SkillEFPlay (BattleSound.Recover);
		}
		Play(PkmAnims.HPBar, null);
		MonoSingleton<RPCInBattle>.Instance.SetHealth (playerId, inBagIndex, health);
	}

	/// <summary>
	/// Returns 0 both for an unknown skill id and for a skill with no uses left.
	/// </summary>
	public int GetSkillTimes(int skillId) {
		for (int i = 0, imax = skills.Count; i < imax; i++) {
			SkillData s = skills[i];
			if (s.hashId == skillId) {
				return s.times;
			}
		}
		return 0;
	}
	
	/// <summary>
	/// True for an empty skill list.
	/// </summary>
	public bool CheckAllPPIsFull () {
		for (int i = 0, imax = skills.Count; i < imax; i++) {
			if (!skills[i].IsMaxTimes()) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// An override in changgeSkillAttr wins over the skill table's attribute.
	/// </summary>
	public int GetBattleSkillAttr(int skillID){
		if (changgeSkillAttr.ContainsKey(skillID))
			return (int)changgeSkillAttr[skillID] ;
		return SkillDataMgr.Instance.GetData(skillID).attribute;
	}
	
	/// <summary>
	/// Decrements only the first matching skill, and only while its count is above zero; nothing is
	/// synced when it is already 0.
	/// </summary>
	public void SkillTimesTick(int skillId) {
		for (int i = 0, imax = skills.Count; i < imax; i++) {
			SkillData s = skills[i];
			if (s.hashId == skillId) {
				if (s.times > 0) {
					s.times --;
					MonoSingleton<RPCInBattle>.Instance.SyncPkmSkillTimes(playerId, inBagIndex, skillId, s.times);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Sync defaults to false, so callers that want peers updated must pass true.
	/// </summary>
	public void SetSkillTimes(int skillId, int times, bool sync
	                          = false) {
		for (int i = 0, imax = skills.Count; i < imax; i++) {
			SkillData s = skills[i];
			if (s.hashId == skillId) {
				s.times = times;
				if (sync) {
					MonoSingleton<RPCInBattle>.Instance.SyncPkmSkillTimes(playerId, inBagIndex, skillId, s.times);
				}
				break;
			}
		}
	}

	/// <summary>
	/// These three flags are set locally and synced at once; Play(Enter) and the exit finish
	/// restore switchAble and actionAble without syncing.
	/// </summary>
	public void SetSwitchAble(bool state)
	{
		switchAble = state;
		MonoSingleton<RPCInBattle>.Instance.SyncPkmSwitchAble(playerId, inBagIndex, state);
	}

	public void SetSkillAble(bool state)
	{
		skillAble = state;
		MonoSingleton<RPCInBattle>.Instance.SyncPkmSkillAble(playerId, inBagIndex, state);
	}

	public void SetActionAble(bool state)
	{
		actionAble = state;
		MonoSingleton<RPCInBattle>.Instance.SyncPkmActionAble(playerId, inBagIndex, state);
	}

	/// <summary>
	/// 检查异常状态是否能被设置
	/// </summary>
	/// <returns><c>true</c>, if to abnormal state was caned, <c>false</c> otherwise.</returns>
	/// <param name="abn">Abnormal state.</param>
	public bool CanToAbnormalState (AbnormalState abn) {

		// check buff state
		int skillID = Buff_BattleGroundMgr.Instance.CanSetAbnormalState(abn);
		// Checks run in order: a battleground buff block, an already-held state, attribute
		// immunities, then the All guard. The first failure logs a battle message and returns
		// false.
		if (skillID!=0) {
			// 如果存在, 就会返回技能id, 否则返回0
			string skillName = SkillDataMgr.Instance.GetData(skillID).GetName() ;
			MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog(teamLeft, string.Format("因為技能{0}，精靈無法進入异常" , skillName ));
			return false ;
		}

		// Setting None again is not rejected here.
		if (abnormal == abn && abn != AbnormalState.None) {
			MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog(teamLeft, string.Format("精灵{0}已经处于異常狀態", pkmName));
			return false;
		}

		// Only Poisoning, Burn and Frozen have attribute immunities; every other state passes this
		// switch.
		switch (abn) {
		case AbnormalState.Poisoning:
			if (attribute == 7) {
				MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog(teamLeft, string.Format("精灵{0}免疫了中毒", pkmName));
				Debug.Log ("机械系对中毒免疫");
				return false;
			}
			break;
		case AbnormalState.Burn:
			if (attribute == 4) {
				MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog(teamLeft, string.Format("精灵{0}免疫了烧伤", pkmName));
				Debug.Log ("火系对烧伤免疫");
				return false;
			}
			break;
		case AbnormalState.Frozen:
			if (attribute == 2) {
				MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog(teamLeft, string.Format("精灵{0}免疫了冰冻", pkmName));
				Debug.Log ("水系对冰冻免疫");
				return false;
			}
			break;
		case AbnormalState.All:
			Debug.LogWarning ("[Error] 不要设置成All");
			return false;
		}
		return true;
	}
	
	/// <summary>
	/// Setting the state already held does nothing, including no sync.
	/// </summary>
	public void SetAbnormalState(AbnormalState state) {
		if (abnormal == state) {
			Debug.LogWarning (String.Format ("[Warn] 精靈已經處於異常狀態{0}，不要再次設置", state));
			return;
		}
		if (state == AbnormalState.All) {
			Debug.LogWarning ("[Error] 修改异常状态出错，state == AbnormalState.All");
			return;
		}
		// Only the owning player posts the recovery message, so it appears once; Afraid is cleared
		// without a message.
		if (state == AbnormalState.None && playerId == Network.player) {
			switch (abnormal) {
				case AbnormalState.Afraid:
					break;
				case AbnormalState.Burn:
					MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(string.Format("精靈{0}的烧伤狀態解除了", pkmName));
					break;
				case AbnormalState.Chaos:
					MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(string.Format("精靈{0}的混乱狀態解除了", pkmName));
					break;
				case AbnormalState.Frozen:
					MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(string.Format("精靈{0}的冰冻狀態解除了", pkmName));
					break;
				case AbnormalState.Palsy:
					MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(string.Format("精靈{0}的麻痹狀態解除了", pkmName));
					break;
				case AbnormalState.Poisoning:
					MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(string.Format("精靈{0}的中毒狀態解除了", pkmName));
					break;
				case AbnormalState.Sleep:
					MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog2(string.Format("精靈{0}的睡眠狀態解除了", pkmName));
					break;
			}
		}

		abnormal = state;

		// If this creature used the last skill, it sleeps for 2; otherwise for a random count.
		if (abnormal == AbnormalState.Sleep) {
			LBattleMgr m = MonoSingleton<LBattleMgr>.Instance;
			if (m.lastSkill && m.lastPlayer == playerId && m.lastInBagIndex == inBagIndex) {
				if (sleepCounter != 2) {
					SetSleepCounter(2);
				}
			} else {
				// Random.Range with ints excludes the upper bound, so the count is 2, 3 or 4.
				int counter = UnityEngine.Random.Range (2, 5);
				if (sleepCounter != counter) {
					SetSleepCounter(counter);
				}
			}
		} else {
			if (sleepCounter != 0) {
				SetSleepCounter(0);
			}
		}
		MonoSingleton<RPCInBattle>.Instance.SyncPkmAbnState(playerId, inBagIndex, abnormal);
	}

	/// <summary>
	/// Goes through SetSleepCounter, so each tick is synced.
	/// </summary>
	public void SleepCounterTick() {
		SetSleepCounter(sleepCounter - 1);
	}

	/// <summary>
	/// Syncs only when the value actually changes.
	/// </summary>
	public void SetSleepCounter(int _sleepCounter) {
		if (sleepCounter == _sleepCounter) {
			return;
		}
		sleepCounter = _sleepCounter;
		MonoSingleton<RPCInBattle>.Instance.SyncPkmSleepCounter(playerId, inBagIndex, sleepCounter);
	}

	public ModifyRanks GetModifyRanks() {
		return this.modifyRanks;
	}

	public void SetModifyRanks(ModifyRanks mr) {
		this.modifyRanks = mr;
	}

	private static System.Action ahi;

	/// <summary>
	/// Shows and logs each non-zero entry of mr, then adds mr into this creature's ranks and syncs
	/// the result.
	/// </summary>
	public void ModifyRanksAddValue(ModifyRanks mr)
	{
		FightElvesControl c = controller;
		if (c != null) {
			int[] anims = mr.GetAbnAnims();
			MaskUVDir d = MaskUVDir.Bottom;
			SkillMaskType s = SkillMaskType.AbilityDown;
			bool playMask = false;
			// The seven entries line up with names below: attack, defence, special attack, special
			// defence, speed, hit rate and critical rate.
			for (int i = 0; i < 7; i++) {
				int anim = anims[i];
				if (anim != 0) {
					// A lowering change on a creature whose ranks cannot drop resets that entry in
					// mr, and the loop goes on to the next stat.
					if (anim < 0 && !modifyRanks.canSubValue) {
						ModifyRanks.ResetModifyRanks(mr, i);
						continue;
					}
					
					// d and s are overwritten on each change, so the mask shown is the direction
					// of the last changed stat.
					d = (anim > 0) ? MaskUVDir.Bottom : MaskUVDir.Top;
					s = (anim > 0) ? SkillMaskType.AbilityUp : SkillMaskType.AbilityDown;
					
					string[] names = { "物攻", "物防", "特攻", "特防", "速度", "命中", "暴击率" };
					string s2 = anim > 0 ? "上升" : "下降";
					MonoSingleton<RPCInBattle>.Instance.SyncBattleMsgLog(teamLeft, string.Format("{0}{1}{2}了", pkmName, names[i], s2));
					
					if (!playMask) {
						playMask = true;
					}
				}
			}
			// The mask is played once however many stats changed; MdRank falls through Play's
			// default case, so anim stays MdRank until the mask callback sets Idle.
			if (playMask) {
				Play (PkmAnims.MdRank, null);
				c.PlayMask(d, s, delegate 	{
					anim = PkmAnims.Idle;
				});
				MonoSingleton<RPCInBattle>.Instance.SyncPlayMdRank(playerId, inBagIndex, d, s);
			}
		}

		// Entries reset in the loop above are zero in mr by now, so AddValue skips them.
		modifyRanks.AddValue (mr);
		MonoSingleton<RPCInBattle>.Instance.SyncPkmModifyRank (playerId, inBagIndex, modifyRanks);
	}

	/// <summary>
	/// Plays the rank mask with a given direction and type, without changing ranks, logging or
	/// syncing.
	/// </summary>
	public void PlayMdRank(MaskUVDir d, SkillMaskType s)
	{
		Play (PkmAnims.MdRank, null);
		FightElvesControl c = controller;
		if (c != null) {
			c.PlayMask(d, s, delegate 	{
				anim = PkmAnims.Idle;
			});
		}
	}

	/// <summary>
	/// Packs this creature's player, side and bag slot as a battle target.
	/// </summary>
	public LeftPairTarget GetLeftPairTarget() {
		LeftPairTarget lpt = new LeftPairTarget();
		lpt.SetPlayerId2(playerId);
		lpt.left = teamLeft;
		lpt.target = inBagIndex;
		return lpt;
	}

	/// <summary>
	/// sd is null and the result false when no skill has the id.
	/// </summary>
	public bool GetSkill (int skillId, out SkillData sd) {
		sd = null;
		for (int i = 0, imax = skills.Count; i < imax; i++) {
			SkillData s = skills[i];
			if (s.hashId == skillId) {
				sd = s;
				break;
			}
		}
		return sd != null;
	}

	// 注意 , 只有 exit 和  dead 会触发 inbag 状态
	// enter 进入时不会触发
	public void Play(PkmAnims _anim, Action _callback = null) {
		// anim is set before the switch, so callers can see the new state at once.
		anim = _anim;
		// Runs the callback, then returns anim to Idle when reset is true; the default case passes
		// false, leaving anim as set until other code resets it.
		Action<bool> resetAnim = delegate(bool reset) {
			if (_callback != null) {
				_callback ();
			}
			if (reset) {
				anim = PkmAnims.Idle;
			}
		};
		switch (anim) {
		case PkmAnims.Enter:
			{
				// 进入或换精灵
				ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.ReleaseBall);
				// Entering the field always makes the creature switchable again.
				if (!switchAble)
					switchAble = true;
				Action enterAnimEnd = delegate {
					// inBag clears only here, after the enter animation ends.
					inBag = false;
					resetAnim(true);
				};
				Action<Texture> getTex = delegate(Texture tex) {
					if (controller == null) {
						// The first entry creates a controller at sceneIndex; later entries reuse
						// it.
						controller = FightScenes.Instance.AddElvesControl(tex, GetUIPkmNotInBag(), sceneIndex, sceneLeft, enterAnimEnd);
					} else {
						controller.Use(tex, GetUIPkmNotInBag(), sceneLeft, enterAnimEnd);
					}
				};
				ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(image, TexGroupId, getTex);
				break;
			}
		case PkmAnims.Exit:
		case PkmAnims.Dead:
			{
				// Runs after the controller's leave animation, or at once with no controller:
				// clears buffs and ranks, drops Chaos or Afraid, frees the action lock and unloads
				// the texture.
				Action finish = delegate {
					BattleMsg.Log(sceneLeft, string.Format(Localization.Get("k5171"), pkmName), null);
					inBag = true;
					ForceEndAllBuff();
					modifyRanks = new ModifyRanks();
					// Only Chaos and Afraid end on leaving; other abnormal states stay with the
					// creature in the bag.
					if (abnormal == AbnormalState.Chaos ||
					    abnormal == AbnormalState.Afraid) {
						if (!deaded) {
							BattleMsg.Log(sceneLeft, 
					              string.Format(Localization.Get("k5116"), pkmName, abnormal == AbnormalState.Afraid ? Localization.Get("k5058") : Localization.Get("k5057")), null);
						}
						abnormal = AbnormalState.None;
					}
					// release current player can action for next player after exit anim.
					if (!actionAble) {
						actionAble = true;
					}
					ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(image, TexGroupId);
					resetAnim(true);
				};

				// A dead creature loses its scene slot before the leave animation.
				if (deaded) {
					sceneIndex = -1;
					ResourceMgr<AudioClip, AudioManager>.Instance.SkillEFPlay (BattleSound.Death);
				}
				FightElvesControl c = controller;
				if (c != null) {
					c.RefreshIcons(string.Empty, new List<string>());
					c.Nonuse(finish);
				} else {
					finish();
				}
				break;
			}
		case PkmAnims.Wound:
			{
				FightElvesControl c = controller;
				if (c != null) {
					c.Refresh(GetUIPkmNotInBag(), delegate{
					});
					c.Flicker(6, 0.5f, delegate {
						resetAnim(true);
					});
				} else {
					resetAnim(true);
				}
				break;
			}
		case PkmAnims.HPBar:
			{
				FightElvesControl c = controller;
				if (c != null) {
					c.Refresh(GetUIPkmNotInBag(), delegate {
						resetAnim(true);
					});
				} else {
					resetAnim(true);
				}
				break;
			}
		case PkmAnims.Attack:
			{
				FightElvesControl c = controller;
				// The target is looked up on the opposite side; if either controller is missing,
				// the animation ends at once.
				FightElvesControl t = FightScenes.Instance.GetElvesControl(targetSceneIndex, !sceneLeft);
				if (c != null && t != null) {
					targetSceneIndex = -1;
					c.PlayAtkAnim(t, delegate {
						resetAnim(true);
					});
				} else {
					resetAnim(true);
				}
				break;
			}
		default:
			{
				// States with no animation here, such as MdRank and Abnormal, keep anim until
				// their own callbacks set Idle.
				resetAnim(false);
				break;
			}
		}
	}
	
	/// <summary>
	/// Only the server removes buffs; the loop runs backwards over the children and removes every
	/// buff with the id.
	/// </summary>
	public void ForceEndBuff(int buffId) {
		if (!Network.isServer) {
			return;
		}
		for (int i = bufsRoot.childCount - 1; i >= 0; i--) {
			BattleBuff b = bufsRoot.GetChild(i).GetComponent<BattleBuff>();
			if (b != null && b.HashId() == buffId) {
				UnityEngine.Object.Destroy(b.gameObject);
			}
		}
	}

	/// <summary>
	/// Destroys every child of bufsRoot without calling LEnd on the buffs.
	/// </summary>
	private void ForceEndAllBuff() {
		if (!Network.isServer) {
			return;
		}
		for (int i = bufsRoot.childCount - 1; i >= 0; i--) {
			UnityEngine.Object.Destroy(bufsRoot.GetChild(i).gameObject);
		}
	}

	/// <summary>
	/// Collects all buffs with the id, since a buff may be present more than once.
	/// </summary>
	private bool IsInBuff(int id, out List<BattleBuff> bufs) {
		bufs = new List<BattleBuff>();
		BattleBuff[] bs = bufsRoot.GetComponentsInChildren<BattleBuff>();
		for (int i = 0, cnt = bs.Length; i < cnt; i++) {
			BattleBuff b = bs[i];
			if (b.HashId() == id) {
				bufs.Add(b);
			}
		}
		return bufs.Count != 0;
	}

	public bool IsInBuff(int id) {
		BattleBuff[] bs = bufsRoot.GetComponentsInChildren<BattleBuff>();
		for (int i = 0, cnt = bs.Length; i < cnt; i++) {
			BattleBuff b = bs[i];
			if (b.HashId() == id) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True as soon as any id in the list is present.
	/// </summary>
	private bool IsInBuffs(List<int> ids) {
		for (int i = 0, cnt = ids.Count; i < cnt; i++) {
			List<BattleBuff> bs;
			if (IsInBuff(ids[i], out bs)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Gathers the matching buffs for all ids into one list.
	/// </summary>
	private bool IsInBuffs(List<int> ids, out List<BattleBuff> bufs) {
		bufs = new List<BattleBuff>();
		for (int i = 0, cnt = ids.Count; i < cnt; i++) {
			List<BattleBuff> partBufs;
			if (IsInBuff(ids[i], out partBufs)) {
				bufs.AddRange(partBufs);
			}
		}
		return bufs.Count != 0;
	}
	
	// 添加一个buff 
	public void AttachBuff(int buffId) {
		// The raw buff is used only to read rules (attach type, cancel and cover lists) and to
		// refresh or stack existing copies.
		BattleBuffMgr mgr = MonoSingleton<BattleBuffMgr>.Instance;
		BattleBuff b = mgr.GetRawBuff(buffId);

		if (b == null) {
			Debug.LogWarning("[Error] not find buff obj, buffId = " + buffId);
			return;	
		}

		// 如果被添加的技能已存在 , 且 AttachType 不是 None , 则刷新或叠加
		List<BattleBuff> oldBuffs;
		// For an existing buff with an attach type other than None, each copy is refreshed or
		// stacked, and no new buff is created.
		if (IsInBuff(buffId, out oldBuffs) && b.AttachType() != BattleBuff.Attach.None ) {
			if (b.AttachType() == BattleBuff.Attach.Refresh) {
				//刷新
				for (int i = 0, cnt = oldBuffs.Count; i < cnt; i++) {
					b.LRefresh(oldBuffs[i]);
				}
			} else {
				// 叠加
				for (int i = 0, cnt = oldBuffs.Count; i < cnt; i++) {
					b.LOverlap(oldBuffs[i]);
				}				
			}
			return;
		}

		// 如果已经存在某个技能的结束技能 , 就直接返回
		if (IsInBuffs(b.ToCancel())) {
			return;
		}

		// 直接覆盖已存在的buff
		if (IsInBuffs(b.ToCover(), out oldBuffs)) {
			for (int i = oldBuffs.Count - 1; i >= 0; i--) {
				BattleBuff ob = oldBuffs[i];
				ob.LEnd();
				UnityEngine.Object.Destroy(ob.gameObject);
			}
			oldBuffs.Clear();
		}

		// 添加BUFF
		BattleBuff newbuff = BattleBuff.Create(buffId, bufsRoot, teamLeft, inBagIndex, playerId);

		// Triggers bound to AfterAttach run at once, in the order affect, tick, end; the buff is
		// removed only if it is already dead.
		if (newbuff.AffectTrigger() == BattlePhase.AfterAttach) {
			newbuff.LAffect();
		}
		if (newbuff.TickTrigger() == BattlePhase.AfterAttach) {
			newbuff.LTick();
		}
		if (newbuff.EndTrigger() == BattlePhase.AfterAttach && newbuff.IsDead()) {
			newbuff.LEnd();
			UnityEngine.Object.Destroy(newbuff.gameObject);
		}
	}

	/// <summary>
	/// Skipped with no controller, in the bag, or when dead.
	/// </summary>
	public void UpdateIconsUnerHPBar() {
		// controller.RefreshIcons也会刷新异常状态
		FightElvesControl c = controller;
		if (c == null || inBag || deaded) {
			return;
		}
		c.RefreshIcons(GetAbnIcon(), IconListHelper.Combine(modifyRanks.GetIcons(), GetBuffIcons()));
	}
	
	/// <summary>
	/// Skips null or empty names and keeps each icon once, in the order first seen.
	/// </summary>
	private List<string> GetBuffIcons() {
		List<string> iconList = new List<string>();
		BattleBuff[] bs = bufsRoot.GetComponentsInChildren<BattleBuff>();
		for (int i = 0, imax = bs.Length; i < imax; i++) {
			BattleBuff b = bs[i];
			if (b != null) {
				List<string> partIcons = b.IconNames();
				for (int j = 0, jmax = partIcons.Count; j < jmax; j++) {
					string icon = partIcons[j];
					if (!string.IsNullOrEmpty(icon) && !iconList.Contains(icon)) {
						iconList.Add(icon);
					}
				}
			}
		}
		return iconList;
	}
	
	/// <summary>
	/// States with no icon here, such as Chaos, Afraid and None, give an empty string.
	/// </summary>
	private string GetAbnIcon() {
		switch (abnormal) {
		case AbnormalState.Palsy:
			return "1 mabi";
		case AbnormalState.Poisoning:
			return "1 zhongdu";
		case AbnormalState.Sleep:
			return "1 shuimian";
		case AbnormalState.Frozen:
			return "1 bingdong";
		case AbnormalState.Burn:
			return "1 shaoshang";
		}
		return string.Empty;
	}
	
	/// <summary>
	/// Returns whether the creature is dead after this damage is applied. The callback runs after
	/// the Wound animation, or once anim returns to Idle.
	/// </summary>
	public bool ApplyDmgs(DmgInfo d, Action callback = null) {
		Action waitForOtherAnims = delegate {
			LogicHelper.WaitFor(delegate {
				return anim == PkmAnims.Idle;
			}, 1, callback);
		};
		if (health > 0) {
			bool effective = d.dmgTypes.Contains(DmgType.Restraint);
			bool critical = d.dmgTypes.Contains(DmgType.Critical) || d.dmgTypes.Contains(DmgType.ForceCritical);
			bool attributeWeak = d.dmgTypes.Contains(DmgType.AttWeak);
				
			// when attack enemy pkm with zero attack and some buff
			if (d.dmgAmount <= 0) {
				d.dmgAmount = 1;
			}
			int dmg = d.dmgAmount;
			Action finish = delegate {
				health -= dmg;
				if (health < 0) {
					health = 0;
				}
				Panel_Fighting p = Panel_Fighting.Instance;
				if (p != null) {
					FightElvesControl c = controller;
					if (c != null) {
						Vector3 pos = c.GetElvesPos();
						if (effective) {
							p.PlayRiseText(pos, 2);
						}
						if (critical) {
							p.PlayRiseText(pos, 1);
						}
						if (attributeWeak) {
							p.PlayRiseText(pos, 5);
						}
						p.PlayRiseText(pos, string.Format("-{0}", dmg));
					}

					if (d.dmgTypes.Contains(DmgType.Burn)) {
						BattleMsg.Log(sceneLeft, string.Format(Localization.Get("k5172"), 
							pkmName, dmg));
					} else if (d.dmgTypes.Contains(DmgType.Poisoning)) {
						BattleMsg.Log(sceneLeft, string.Format(Localization.Get("k5173"), 
							pkmName, dmg));
					} else {
						BattleMsg.Log(sceneLeft, string.Format(Localization.Get("k5111"), 
							pkmName, dmg));
					}
				}
								
				if (anim == PkmAnims.Idle) {
					Play(PkmAnims.Wound, callback);
				} else {
					waitForOtherAnims();
				}
			};

			// Burn and poison damage never kill: it is clamped to health - 1. At health 5 a hit of
			// 8 becomes 4 and leaves 1; at health 1 nothing is applied.
			if (d.dmgTypes.Contains(DmgType.Burn) ||
				d.dmgTypes.Contains(DmgType.Poisoning)) {
				if (health - 1 > 0) {
					dmg = Mathf.Clamp(dmg, 0, health - 1);
					if (dmg > 0) {
						finish();
						return deaded;
					}
				}
				waitForOtherAnims();
			} else {
				finish();
			}
		} else {
			waitForOtherAnims();
		}
		return deaded;
	}
	
	/// <summary>
	/// Ranks scale the base stats through BattleDataMgr: attack 100 at scale 1.5 gives 150, and
	/// Burn then halves it to 75.
	/// </summary>
	private int GetAbility(Abilities a) {
		int val = 0;
		BattleDataMgr m = BattleDataMgr.Instance;
		switch (a) {
		case Abilities.Health:
			val = health;
			break;
		case Abilities.Attack:
			// Chaos ignores attack rank changes and uses the base stat.
			if (abnormal == AbnormalState.Chaos) {
				val = ability.attack;
			} else {
				val = Mathf.RoundToInt(m.GetAbilityScale(modifyRanks.ATK) * ability.attack);
			}
			if (abnormal == AbnormalState.Burn) {
				val = Mathf.RoundToInt(0.5f * val);
			}
			break;
		case Abilities.Defence:
			val = Mathf.RoundToInt(m.GetAbilityScale(modifyRanks.DEF) * ability.defence);
			break;
		case Abilities.SpecificAttack:
			if (abnormal == AbnormalState.Chaos) {
				val = ability.specificAttack;
			} else {
				val = Mathf.RoundToInt(m.GetAbilityScale(modifyRanks.SATK) * ability.specificAttack);
			}
			if (abnormal == AbnormalState.Burn) {
				val = Mathf.RoundToInt(0.5f * val);
			}
			break;
		case Abilities.SpecificDefence:
			val = Mathf.RoundToInt(m.GetAbilityScale(modifyRanks.SDEF) * ability.specificDefence);
			break;
		case Abilities.Speed:
			val = Mathf.RoundToInt(m.GetAbilityScale(modifyRanks.SPE) * ability.speed);
			// Palsy cuts speed to a quarter after rank scaling.
			if (abnormal == AbnormalState.Palsy) {
				val = Mathf.RoundToInt(0.25f * val);
			}
			break;
		}
		return val;
	}

	// 播放异常状态的动画
	public void PlayAbnormalAnim(AbnormalState abnState, Action callback) {

		string fxName = AbnormalStateUtils.GetFxName (abnState);
		BattleBuffMgr mgr = MonoSingleton<BattleBuffMgr>.Instance;
		
		// Ends the abnormal animation and runs the callback; the callback also runs when the
		// effect or the controller is missing.
		Action playEnd = delegate {
			anim = PkmAnims.Idle;
			if (callback != null) {
				callback();
			}
		};

		Action playEffect = delegate {
			AbnormalStateFx asp = mgr.GetAbnormalStateFxAnim(fxName);
			if (asp == null) {
				playEnd();
				return;
			}
			
			FightElvesControl c = controller;
			if (c != null) {
				asp.Play(c.GetElvesBottomPos(), playEnd);
			} else {
				playEnd();
			}
		};

		// Abnormal falls to Play's default case, so anim stays Abnormal until playEnd sets it to
		// Idle.
		Play(PkmAnims.Abnormal, null);
		mgr.Load(fxName, playEffect);
	}
	
	/// <summary>
	/// A snapshot of the on-field display values, taken on each call.
	/// </summary>
	public UIPkmNotInBag GetUIPkmNotInBag() {
		UIPkmNotInBag ppp = new UIPkmNotInBag();
		ppp.level = level;
		ppp.attribute = attribute;
		ppp.hp = health;
		ppp.hp = health;
		ppp.maxHp = maxHealth;
		ppp.pkmIcon = icon;
		ppp.pkmName = pkmName;
		ppp.teamLeft = teamLeft;
		return ppp;
	}
	
	public UIPkmInBag GetUIPkmInBag() {
		UIPkmInBag ppp = new UIPkmInBag();
		ppp.inBagIndex = inBagIndex;
		ppp.level = level;
		ppp.attribute = attribute;
		// For example, health 30 of 120 gives 0.25; zero health gives 0 without dividing.
		ppp.hpRate = health == 0 ? 0 : 1f * health / maxHealth;
		ppp.pkmIcon = icon;
		ppp.pkmName = pkmName;
		ppp.teamLeft = teamLeft;
		return ppp;
	}

	/// <summary>
	/// For each buff, the affect, tick and end steps run for the given phase, in that order; a buff
	/// is removed only when its end phase matches and it is dead.
	/// </summary>
	public void UpdateBuffs(BattlePhase trigger) {
		BattleBuff[] bs = bufsRoot.GetComponentsInChildren<BattleBuff>();
		for (int i = 0, imax = bs.Length; i < imax; i++) {
			BattleBuff b = bs[i];
			if (b.AffectTrigger() == trigger) {
				b.LAffect();
			}
			if (b.TickTrigger() == trigger) {
				b.LTick();
			}
			if (b.EndTrigger() == trigger && b.IsDead()) {
				b.LEnd();
				UnityEngine.Object.Destroy(b.gameObject);
			}
		}
	}

}
