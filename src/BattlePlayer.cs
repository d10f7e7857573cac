/*
 * Represents one side of a battle as a component whose child BattlePkm objects are its creatures,
 * and static factories build it for the local player, NPCs, AI and special boss battles. A battle
 * driver gets the opening Enter action from InitCurrent. Each turn it calls StartAction or
 * SkipAction, and it calls ForceEnterAction when a replacement must come in, each time passing a
 * callback that receives the chosen BattleAction. In SELF mode the choice comes from
 * Panel_Fighting buttons wired by SetupUIBtnsEvent, whose handlers build actions from the current
 * actioner; NPC and AI modes choose at once. A pending forced skill overrides the choice for some
 * turns.
 */
using System.Collections.Generic;
using UnityEngine;

public class BattlePlayer : MonoBehaviour {

	/// <summary>
	/// Set by ForceEnterAction in SELF mode and cleared by StartAction. While true, an Elves button
	/// click is reported as an Enter action through the forced-entry callback, not as a Switch
	/// through the turn callback.
	/// </summary>
	private bool forceSelect = false;
	/// <summary>
	/// Pool of FightElvesControl objects handed out oldest first by GetCachePkmObj; AddCachePkmObj
	/// ignores an object already pooled.
	/// </summary>
	private List<FightElvesControl> cachePkmObj = new List<FightElvesControl>();

	/// <summary>
	/// The creature acting this turn, set by InitCurrent or ResetActioner. Every action builder and
	/// most click handlers read it, so one of those two must have run first.
	/// </summary>
	private BattlePkm actioner;
	private System.Action applyActionEnd;
	/// <summary>
	/// Turn callback stored by StartAction or SkipAction; SendAction forwards each turn action to
	/// it and does nothing while it is null.
	/// </summary>
	private System.Action<BattleAction> startActionEnd;
	/// <summary>
	/// Callback stored by ForceEnterAction and invoked only through ForceEnterActionEnd.
	/// </summary>
	private System.Action<BattleAction> forceEnterActionEnd;

	public enum Mode {
		SELF,
		NPC,
		AI,
		/// <summary>
		/// Alias of SELF, so both names are the same enum value.
		/// </summary>
		Self = SELF
	}

	public Mode mode {
		get;
		private set;
	}

	public int playerId {
		get;
		private set;
	}

	public int teamPos {
		get;
		private set;
	}

	//true for left false for right
	public bool left {
		get;
		private set;
	}

	//掉落道具
	public List<int> awardIds {
		get;
		private set;
	}

	/// <summary>
	/// Parallel to awardIds: entry i is the amount for the item at awardIds index i. Only the NPC
	/// and story factories create these lists; the other factories leave both null.
	/// </summary>
	public List<int> awardAmounts {
		get;
		private set;
	}



	/// <summary>
	/// Key of the NPC in the current area; set only by the NPC and story factories.
	/// </summary>
	public string npcKey {
		get;
		private set;
	}

	public string icon {
		get;
		private set;
	}

	public string playerName {
		get;
		private set;
	}

	public void AddCachePkmObj(FightElvesControl obj) {
		if(cachePkmObj.Contains(obj) == false) {
			cachePkmObj.Add(obj);
		}
	}

	/// <summary>
	/// Removes and returns the oldest pooled control, or null when the pool is empty.
	/// </summary>
	public FightElvesControl GetCachePkmObj() {
		if(cachePkmObj.Count > 0) {
			FightElvesControl control = cachePkmObj[0];
			cachePkmObj.RemoveAt(0);
			return control;
		}
		return null;
	}

	/// <summary>
	/// Drops the pooled controls, the forced skill, the actioner and all stored callbacks.
	/// </summary>
	void OnDestroy() {
		cachePkmObj.Clear();
		forceSkill = null;
		actioner = null;
		applyActionEnd = null;
		startActionEnd = null;
		forceEnterActionEnd = null;
	}

	public void SetUpTeamPos(int pos) {
		teamPos = pos;
	}

	/// <summary>
	/// Pushes the stored teamPos of every BattlePlayer in the scene down to its child creatures.
	/// SetUpTeamPos only stores the value, so this has to run after it for creatures to see the
	/// position.
	/// </summary>
	public static void SetUpTeamPos3() {
		var players = FindObjectsOfType<BattlePlayer>();
		for(int i = 0, max = players.Length; i < max; ++i) {
			players[i].SetUpTeamPos2();
		}
	}

	private void SetUpTeamPos2() {
		var pkms = GetComponentsInChildren<BattlePkm>();
		for(int i = 0, max = pkms.Length; i < max; ++i) {
			pkms[i].SetUpTeamPos(teamPos);
		}
	}

	/// <summary>
	/// Unlike SetUpTeamPos, the id reaches the child creatures at once; ClickElvesBtn looks
	/// creatures up by this id.
	/// </summary>
	public void SetUpPlayerId(int id) {
		playerId = id;
		var pkms = GetComponentsInChildren<BattlePkm>();
		for(int i = 0, max = pkms.Length; i < max; ++i) {
			pkms[i].SetUpPlayerId(id);
		}
	}

	/// <summary>
	/// A skill that must be used for lifeTime more turns by the creature at inBagIndex; buffId
	/// names the buff that gets ended when the forced skill is cleared through CleanForceSkill.
	/// </summary>
	class ForceSkill {
		public int skillId;
		public int inBagIndex;
		public int lifeTime;
		public int buffId;//触发强制技能的buff id
	}

	private ForceSkill forceSkill = null;
	/// <summary>
	/// Replaces any forced skill already pending.
	/// </summary>
	public void SetForceSkill(int skillId, int inBagIndex, int lifeTime, int buffId) {
		forceSkill = new ForceSkill {
			skillId = skillId,
			inBagIndex = inBagIndex,
			lifeTime = lifeTime,
			buffId = buffId
		};
	}

	/// <summary>
	/// Returns -1 when no forced skill is pending.
	/// </summary>
	public int GetForceSkillBuffId() {
		if(forceSkill == null) {
			return -1;
		}
		return forceSkill.buffId;
	}

	/// <summary>
	/// Ends the triggering buff on the first child creature with a matching inBagIndex, then drops
	/// the forced skill even if no creature matched. Returns whether a forced skill was pending.
	/// </summary>
	private bool CleanForceSkill() {
		if(forceSkill != null) {
			var pkms = GetComponentsInChildren<BattlePkm>();
			for(int i = 0, max = pkms.Length; i < max; ++i) {
				BattlePkm pkm = pkms[i];
				if(pkm.inBagIndex == forceSkill.inBagIndex) {
					pkm.ForceEndBuffs(forceSkill.buffId);
					break;
				}
			}
			forceSkill = null;
			return true;
		}
		return false;
	}

	/// <summary>
	/// Builds the local player on the left from the saved game data, giving each generated creature
	/// the player's transform and its list index through Init.
	/// </summary>
	public static BattlePlayer GenerateSelfPlayer() {
		var gData = DataManager.I.currData;

		var player = new GameObject().AddComponent<BattlePlayer>();
		player.playerName = gData.playerName;
		player.name = string.Format("[Self][{0}]", player.playerName);
		player.icon = gData.GetPlayerIconName();
		player.mode = Mode.SELF;
		player.left = true;

		var pkms = BattlePkm.GenerateDaldedors(gData.GetDaldedors(), true);
		for(int i = 0, max = pkms.Count; i < max; ++i) {
			var curr = pkms[i];
			curr.Init(player.transform, i);
		}

		return player;
	}

	//ai生成精灵
	private static BattlePlayer GenerateSelfPlayer(List<int> aiIds) {
		var gData = DataManager.I.currData;

		var player = new GameObject().AddComponent<BattlePlayer>();
		player.playerName = gData.playerName;
		player.name = string.Format("[Self][{0}]", player.playerName);
		player.icon = gData.GetPlayerIconName();
		player.mode = Mode.SELF;
		player.left = true;

		var pkms = BattlePkm.GenerateAIDaldedors(aiIds, true);
		for(int i = 0, max = pkms.Count; i < max; ++i) {
			var curr = pkms[i];
			curr.Init(player.transform, i);
		}

		return player;
	}

	//混乱对战时玩家的精灵
	public static BattlePlayer GenerateDaldedorChoasBattleSelfPlayer(List<int> aiIds) {
		var gData = DataManager.I.currData;

		var player = new GameObject().AddComponent<BattlePlayer>();
		player.playerName = gData.playerName;
		player.name = string.Format("[Self][{0}]", player.playerName);
		player.icon = gData.GetPlayerIconName();
		player.mode = Mode.SELF;
		player.left = true;

		// Only the creature generator differs from the other self-player factories.
		var pkms = BattlePkm.GenerateDaldedorChoasBattle(aiIds, true);
		for(int i = 0, max = pkms.Count; i < max; ++i) {
			var curr = pkms[i];
			curr.Init(player.transform, i);
		}

		return player;
	}

    //功能性BOSS挑战时玩家和BOSS是同一个
	public static BattlePlayer GenerateCelestialMonsterChallangeSelfPlayer(float scale, string name) {
		var gData = DataManager.I.currData;

		var player = new GameObject().AddComponent<BattlePlayer>();
		player.playerName = gData.playerName;
		player.name = string.Format("[Self][{0}]", player.playerName);
		player.icon = gData.GetPlayerIconName();
		player.mode = Mode.SELF;
		player.left = true;

		// Uses the saved team but passes scale and name on to the creature generator.
		var pkms = BattlePkm.GenerateCelestialMonsterDaldedor(gData.GetDaldedors(), true, scale, name);
		for(int i = 0, max = pkms.Count; i < max; ++i) {
			var curr = pkms[i];
			curr.Init(player.transform, i);
		}

		return player;
	}

	/// <summary>
	/// Logs and returns null when no NPC with this key exists in the current area; otherwise the
	/// NPC's award data is copied, in order, into the two parallel award lists.
	/// </summary>
	public static BattlePlayer GenerateNPCPlayer(string key, bool left = false) {
		var npcData = RoleManager.Instance.GetNPCDataInCurrArea(key);
		if(npcData == null) {
			Debug.LogError("[Error] 地图上找不到NPC？ key = " + key);
			return null;
		}

		var player = new GameObject(string.Format("[NPC][{0}]", key)).AddComponent<BattlePlayer>();
		// The icon name is built from the NPC's type.
		player.icon = "icon_" + npcData.type.ToString();
		player.playerName = npcData.GetNPCName();
		player.mode = Mode.NPC;
		player.left = left;
		player.npcKey = key;

		player.awardIds = new List<int>();
		player.awardAmounts = new List<int>();

		for(int i = 0, max = npcData.awardDatas.Count; i < max; ++i) {
			player.awardIds.Add(npcData.awardDatas[i].mID);
			player.awardAmounts.Add(npcData.awardDatas[i].number);
		}

		var pkms = BattlePkm.GenerateAIDaldedors(npcData.elvesIDs, left);
		for(int i = 0, max = pkms.Count; i < max; ++i) {
			var curr = pkms[i];
			curr.Init(player.transform, i);
		}
		return player;
	}

	//战斗时生成其中一方为AI的战斗玩家
	public static BattlePlayer GenerateAIPlayer(List<int> aiIds, bool left = false) {
		var player = new GameObject().AddComponent<BattlePlayer>();
		var pkms = BattlePkm.GenerateAIDaldedors(aiIds, left);
		for(int i = 0, max = pkms.Count; i < max; ++i) {
			var curr = pkms[i];
			curr.Init(player.transform, i);
		}
		// Icon and name come from the first generated creature, so aiIds must yield at least one
		// creature.
		player.icon = pkms[0].icon;
		player.mode = Mode.AI;
		player.left = left;
		player.playerName = pkms[0].pkmName;
		player.name = string.Format("[AI][{0}]", player.playerName);
		return player;
	}

    //高维boss挑战功能时生成其中一方为AI的战斗玩家
	public static BattlePlayer GenerateCelestialMonsterPlayer(List<int> aiIds, bool left = false, bool isCatchState = false) {
		var player = new GameObject().AddComponent<BattlePlayer>();
		var pkms = BattlePkm.GenerateCelestialMonsterAIDaldedors(aiIds, left);
		for(int i = 0, max = pkms.Count; i < max; ++i) {
			var curr = pkms[i];
			// Creatures here go through InitCelestialMonster instead of Init; the rest matches
			// GenerateAIPlayer.
			curr.InitCelestialMonster(player.transform, i);
		}
		player.icon = pkms[0].icon;
		player.mode = Mode.AI;
		player.left = left;
		player.playerName = pkms[0].pkmName;
		player.name = string.Format("[AI][{0}]", player.playerName);
		return player;
	}

	//战斗剧情，大部分时都调用这个，因为需要足够多的控制
	public static BattlePlayer GenerateStoryPlayer(string key, List<int> aiIds, bool left = false) {
		var npcData = RoleManager.Instance.GetNPCDataInCurrArea(key);
		if(npcData == null) {
			Debug.LogError("[Error] 地图上找不到NPC？ key = " + key);
			return null;
		}

		var player = new GameObject().AddComponent<BattlePlayer>();
		// Unlike GenerateNPCPlayer, the team comes from aiIds and not from the NPC data, and the
		// award lists stay empty.
		var pkms = BattlePkm.GenerateAIDaldedors(aiIds, left);
		for(int i = 0, max = pkms.Count; i < max; ++i) {
			var curr = pkms[i];
			curr.Init(player.transform, i);
		}
		player.icon = "icon_" + npcData.type.ToString();
		player.mode = Mode.NPC;
		player.left = left;
		player.npcKey = key;

		player.awardIds = new List<int>();
		player.awardAmounts = new List<int>();

		player.playerName = npcData.GetNPCName();
		player.name = string.Format("[NPC][{0}]", player.playerName);
		return player;
	}

	/// <summary>
	/// Routes the fight panel's five button callbacks to this player; StartAction may later replace
	/// the runaway callback.
	/// </summary>
	public void SetupUIBtnsEvent(Panel_Fighting ui) {
		ui.skillClick = ClickSkillBtn;
		ui.elvesClick = ClickElvesBtn;
		ui.recoverClick = ClickRecoverBtn;
		ui.catchClick = ClickCatchBtn;
		ui.runawayClick = ClickRunawayBtn;
	}

	void ClickRunawayBtn() {
		SendAction(new BattleAction {
			player = this,
			mainAction = MainAction.Escape,
		});
	}

	void ClickCatchBtn(int itemId) {
		SendAction(new BattleAction {
			player = this,
			mainAction = MainAction.Capture,
			itemId = itemId
		});
	}

	/// <summary>
	/// Logs a message and returns -1 without sending anything when the item would do nothing. That
	/// covers an HP item at full health, a PP item with all PP full, and a remove-abnormal item
	/// whose target state the actioner lacks. Any other item is sent as an Item action and 0 is
	/// returned.
	/// </summary>
	int ClickRecoverBtn(int itemId) {
		if(Item.CheckItemType(itemId, ItemMgr.AddHpItem) && actioner.health == actioner.maxHealth) {
			BattleMsg.Log(Localization.Get("k5117"), null);
			return -1;
		}

		if(Item.CheckItemType(itemId, ItemMgr.AddPPItem) && actioner.CheckAllPPIsFull()) {
			BattleMsg.Log(Localization.Get("k5119"), null);
			return -1;
		}

		if(Item.CheckItemType(itemId, ItemMgr.removeAbnormalItem)) {
			RemoveAbnormal item = ItemMgr.Instance.GetItem(itemId) as RemoveAbnormal;
			AbnormalState targeAbnormalState = item.GetTORemove();
			// A None target always rejects; All needs the actioner to have some abnormal state;
			// any other state needs an exact match.
			switch(targeAbnormalState) {
			case AbnormalState.None:
				BattleMsg.Log(string.Format(Localization.Get("k5120") + itemId, new object[0]), null);
				return -1;
			case AbnormalState.All:
				if(actioner.abnormal == AbnormalState.None) {
					BattleMsg.Log(string.Format(Localization.Get("k5121"), new object[0]), null);
					return -1;
				}
				break;
			default:
				if(actioner.abnormal != targeAbnormalState) {
					BattleMsg.Log(string.Format(Localization.Get("k5122"), new object[0]), null);
					return -1;
				}
				break;
			}
		}
		
		SendAction(new BattleAction {
			player = this,
			mainAction = MainAction.Item,
			itemId = itemId,
			actioner = actioner.GetLeftPairTarget()
		});

		return 0;
	}

	/// <summary>
	/// Resolves the target from its scene side and index; if none is found the skill action carries
	/// a null target.
	/// </summary>
	void ClickSkillBtn(int skillId, bool sceneLeft, int sceneIndex) {
		BattlePkm target;
		BattlePkm.Get(sceneLeft, sceneIndex, out target);
		SendAction(GenerateSkillAction(target, skillId));
	}

	/// <summary>
	/// Looks up the chosen creature by bag index and this player's id. An unknown index is logged
	/// and sent as a Pass through the turn callback, even during a forced entry.
	/// </summary>
	void ClickElvesBtn(int inBagIndex) {
		BattlePkm self = BattlePkm.GetSelf(inBagIndex, playerId);
		if(self != null) {
			if(forceSelect) {
				ForceEnterActionEnd(GenerateEnterAction(self));
			} else {

				SendAction(new BattleAction {
					player = this,
					mainAction = MainAction.Switch,
					actioner = actioner.GetLeftPairTarget(),
					target = self.GetLeftPairTarget()
				});
			}
		} else {
			Debug.LogWarning("[Error] inBagIndex = " + inBagIndex);
			SendAction(GeneratePassAction());
		}
	}

	//检查玩家是否输了
	public bool IsLoser() {
		var pkms = GetOwned();
		int c = pkms.Count;

		if(c > 0) {
			for(int i = 0; i < c; ++i) {
				if(pkms[i].deaded == false) {
					return false;
				}
			}
		}
		return true;
	}

	//获取所有自己的精灵
	private List<BattlePkm> GetOwned() {
		var ret = new List<BattlePkm>();
		ret.AddRange(GetComponentsInChildren<BattlePkm>());
		return ret;
	}

	//获取出阵精灵
	public List<BattlePkm> GetCurrent() {
		var ret = new List<BattlePkm>();
		var pkms = GetComponentsInChildren<BattlePkm>();
		for(int i = 0, max = pkms.Length; i < max; ++i) {
			var pkm = pkms[i];
			// Active means out of the bag and alive.
			if(pkm.inBag == false && pkm.deaded == false) {
				ret.Add(pkm);
			}
		}
		return ret;
	}

	/// <summary>
	/// Makes the first living owned creature the actioner and builds its opening Enter action.
	/// Returns false with ac null when all are dead or there are none.
	/// </summary>
	public bool InitCurrent(out BattleAction ac) {
		ac = null;
		actioner = null;
		var pkms = GetOwned();
		for(int i = 0, max = pkms.Count; i < max; ++i) {
			var pkm = pkms[i];
			if(pkm.deaded == false) {
				actioner = pkm;
				break;
			}
		}
		if(actioner == null) {
			//控制错误
			return false;
		}
		ac = new BattleAction();
		ac.mainAction = MainAction.Enter;
		ac.player = this;
		ac.actioner = actioner.GetLeftPairTarget();
		return true;
	}

	/// <summary>
	/// Uses a null actioner when none is set.
	/// </summary>
	BattleAction GeneratePassAction() {
		return new BattleAction {
			player = this,
			mainAction = MainAction.Pass,
			actioner = (actioner == null) ? null : actioner.GetLeftPairTarget()
		};
	}

	BattleAction GenerateEnterAction(BattlePkm actioner) {
		return new BattleAction {
			player = this,
			mainAction = MainAction.Enter,
			actioner = actioner.GetLeftPairTarget()
		};
	}

	/// <summary>
	/// Needs actioner to be set; a null target stays null, which is what the forced-skill and NPC
	/// paths pass.
	/// </summary>
	BattleAction GenerateSkillAction(BattlePkm target, int skillId) {
		return new BattleAction {
			player = this,
			actioner = this.actioner.GetLeftPairTarget(),
			target = (target == null) ? null : target.GetLeftPairTarget(),
			skillId = skillId
		};
	}

	/// <summary>
	/// Makes the first active creature the actioner; when none is active it returns false and
	/// leaves actioner unchanged.
	/// </summary>
	public bool ResetActioner() {
		var pkms = GetCurrent();
		if(pkms.Count != 0) {
			actioner = pkms[0];
			return true;
		}
		return false;
	}

	public void StartAction(System.Action<BattleAction> callback) {
		startActionEnd = callback;
		StartAction();
	}


	/// <summary>
	/// Reports a Pass as this turn's action, then drops any forced skill and ends its buff.
	/// </summary>
	public void SkipAction(System.Action<BattleAction> callback) {
		startActionEnd = callback;
		SendAction(GeneratePassAction());
		CleanForceSkill();
	}

	void StartAction() {
		// A forced skill belongs to one creature, so it is cleared when a different creature is
		// now acting.
		if(forceSkill != null && forceSkill.inBagIndex != actioner.inBagIndex) {
			CleanForceSkill();
		}

		switch(mode) {
		case Mode.SELF:
			if(forceSkill != null) {
				// With lifeTime 2, this turn sends the skill and lifeTime drops to 1; the next
				// turn sends it again, lifeTime hits 0 and it is dropped. On those turns no panel
				// is shown. A lifeTime of 0 or less is dropped and the normal panel follows.
				if(forceSkill.lifeTime > 0) {
					forceSkill.lifeTime--;
					SendAction(GenerateSkillAction(null, forceSkill.skillId));
					if(forceSkill.lifeTime == 0) {
						forceSkill = null;
					}
					return;
				}
				forceSkill = null;
			}
			forceSelect = false;
			Panel_Fighting bt = Panel_Fighting.Instance;

			List<ItemData> itemList;
			List<string> itemMessage;
			// true fetches the capture items and false the recovery items; itemList keeps the
			// recovery list afterwards, and the PP check below reads it.
			Item.GetItemsInBattle(true, out itemList, out itemMessage);
			bt.UpdateCatchList(itemList, itemMessage);

			Item.GetItemsInBattle(false, out itemList, out itemMessage);
			bt.UpdateRecoverList(itemList, itemMessage);

			List<UIPkmInBag> pkmInBags;
			List<string> pkmBanMessage;
			BattlePkm.GetSelfsUIInBag(out pkmInBags, out pkmBanMessage);
			bt.UpdateElvesList(pkmInBags, pkmBanMessage);

			List<SkillData> skillList = new List<SkillData>();

			// The UI gets clones of the equipped skills.
			for(int i = 0, max = actioner.skillEquiped.Count; i < max; ++i) {
				skillList.Add(actioner.skillEquiped[i].Clone());
			}
			// When GetAll returns exactly one creature, its attribute goes to the skill list;
			// otherwise -1 is passed.
			var actioners = BattlePkm.GetAll(false, false, false);
			if(actioners.Count != 1) {
				bt.UpdateSkillList(actioner, skillList, -1);
			} else {
				bt.UpdateSkillList(actioner, skillList, actioners[0].attribute);		
			}

			// Catch and Runaway start enabled only in field-monster battles.
			bool isCatch = BattleMgr.Instance.mode == BattleMode.FieldMonster;
			bt.SetSelectBtnState(FSelectType.Catch, isCatch, false);
			bt.SetSelectBtnState(FSelectType.Recover, true, false);
			bt.SetSelectBtnState(FSelectType.Runaway, isCatch, false);
			bt.SetSelectBtnState(FSelectType.Elves, true, false);
			bt.SetSelectBtnState(FSelectType.Fight, true, true);

			// Story, NPC and GodMonster battles re-enable Runaway, passing true for the last
			// argument as well.
			switch(BattleMgr.Instance.mode) {
			case BattleMode.Story:
			case BattleMode.NPC:
			case BattleMode.GodMonster:
				bt.SetSelectBtnState(FSelectType.Runaway, true, true);
				break;
			}

			// Outside field-monster battles, this checks whether no living creature has PP and no
			// recovery item in stock is a PPMedicine. If so, the runaway button is rebound and
			// enabled.
			if(isCatch == false) {
				bool noPP = true;
				var selfPkms = GetComponentsInChildren<BattlePkm>();
				for(int i = 0, max = selfPkms.Length; i < max; ++i) {
					if(selfPkms[i].deaded == false && selfPkms[i].HasPP()) {
						noPP = false;
						break;
					}
				}
				if(noPP) {
					for(int i = 0, max = itemList.Count; i < max; ++i) {
						var item = itemList[i];
						if(item.amount > 0) {
							var itemData = item.Get();
							if(itemData is PPMedicine) {
								noPP = false;
								break;
							}
						}
					}
				}
				if(noPP) {
					// When clicked, lowers each owned creature's health by its maxHealth, then
					// reports a Pass using the actioner current at click time.
					bt.runawayClick = new System.Action(() => {
						for(int i = 0, max = selfPkms.Length; i < max; ++i) {
							BattlePkm pkm = selfPkms[i];
							pkm.ChangeHealth(-pkm.maxHealth);
						}

						SendAction(new BattleAction {
							player = this,
							mainAction = MainAction.Pass,
							actioner = this.actioner == null ? null : this.actioner.GetLeftPairTarget()
						});
					});

					bt.SetSelectBtnState(FSelectType.Runaway, true, false);
				}
			}

			bt.ShowSelectPanel(true);
			break;

		case Mode.NPC:
		case Mode.AI:
			bool cleanForce = false;
			// For NPC and AI, the forced skill is cleared at the end when the actioner cannot act
			// or use skills, or when GetSize reports no creatures for the other side.
			if(actioner.actionAble == false || actioner.skillAble == false || BattlePkm.GetSize(!left, false, false) == 0) {
				cleanForce = true;
			}
			if(forceSkill != null) {
				if(forceSkill.lifeTime > 0) {
					forceSkill.lifeTime--;
					SendAction(GenerateSkillAction(null, forceSkill.skillId));
					if(forceSkill.lifeTime == 0) {
						forceSkill = null;
					}
				} else {
					// An expired forced skill falls back to the actioner's own next skill.
					forceSkill = null;
					SendAction(GenerateSkillAction(null, actioner.SelectNextSkill().hashId));
				}
			} else {
                //迪奥希斯战斗自动释放技能
                if(MonoSingleton<BattleMgr>.Instance.mode == BattleMode.GodMonster && actioner.hashId == 10089 && MonoSingleton<BattleMgr>.Instance.turns >= 15) {
                    Debug.Log("お前は終わりだ");
                    SendAction(GenerateSkillAction(null, 1160));
                    //迪奥希斯15回合死亡,15回合的死亡提示
                    if(Panel_Fighting.Instance) {
                        if(MonoSingleton<BattleMgr>.Instance.turns == 15) {
                            Panel_Fighting.Instance.ShowDieingMessage();
                        }
                    }
                } else {
                    SendAction(GenerateSkillAction(null, actioner.SelectNextSkill().hashId));
                }
				// With no forced skill the clear still runs; CleanForceSkill then just returns
				// false.
				cleanForce = true;
			}
			if(cleanForce) {
				CleanForceSkill();
			}
			break;
		}
	}

	/// <summary>
	/// Every turn action passes through here to the callback set by StartAction or SkipAction.
	/// </summary>
	void SendAction(BattleAction ba) {
		if(startActionEnd != null) {
			startActionEnd(ba);
		}
	}

	/// <summary>
	/// For SELF, shows the panel with only the Elves button enabled and sets forceSelect, so the
	/// click reaches the forced-entry callback. NPC and AI send in the first living creature still
	/// in the bag, or a Pass when none is left.
	/// </summary>
	public void ForceEnterAction(System.Action<BattleAction> callback) {
		forceEnterActionEnd = callback;
		switch(mode) {
		case Mode.SELF:
			forceSelect = true;
			Panel_Fighting bt = Panel_Fighting.Instance;

			BattleMsg.Log(true, Localization.Get("k5123"), null);

			List<UIPkmInBag> pkmInBags;
			List<string> pkmBanMessage;
			BattlePkm.GetSelfsUIInBag(out pkmInBags, out pkmBanMessage);
			bt.UpdateElvesList(pkmInBags, pkmBanMessage);

			bt.SetSelectBtnState(FSelectType.Catch, false, false);
			bt.SetSelectBtnState(FSelectType.Fight, false, false);
			bt.SetSelectBtnState(FSelectType.Recover, false, false);
			bt.SetSelectBtnState(FSelectType.Runaway, false, false);
			bt.SetSelectBtnState(FSelectType.Elves, true, true);

			bt.ShowSelectPanel(true);
			break;
		case Mode.NPC:
		case Mode.AI:
			bool find = false;
			var pkms = GetOwned();
			for(int i = 0, max = pkms.Count; i < max; ++i) {
				var pkm = pkms[i];
				if(pkm.inBag && pkm.deaded == false) {
					ForceEnterActionEnd(GenerateEnterAction(pkm));
					find = true;
					break;
				}
			}
			if(find == false) {
				Debug.LogWarning("[Error] 全部精灵阵亡？");
				ForceEnterActionEnd(GeneratePassAction());
			}
			break;
		}
	}

	void ForceEnterActionEnd(BattleAction ba) {
		if(forceEnterActionEnd != null) {
			forceEnterActionEnd(ba);
		}
	}

	void ApplyActionEnd() {
		if(applyActionEnd != null) {
			applyActionEnd();
		}
	}

	/// <summary>
	/// True only when no creature is active and at least one living creature is still in the bag,
	/// so a replacement is both needed and possible.
	/// </summary>
	public bool NeedEnterAction() {
		var current = GetCurrent();
		int c = current.Count;
		if(c == 0) {
			var pkms = GetOwned();
			c = pkms.Count;
			for(int i = 0; i < c; ++i) {
				var curr = pkms[i];
				if(curr.inBag && curr.deaded == false) {
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Fills six slots in owned order: 1 for a living creature, 2 for a dead one, 3 for a slot with
	/// no creature. With four owned creatures, the first alive and the rest dead, the result is
	/// 1,2,2,2,3,3. Creatures past the sixth are ignored.
	/// </summary>
	public int[] GetDaldedorBallStates() {
		var ret = new int[6];
		var pkms = GetOwned();
		for(int i = 0, imax = pkms.Count, jmax = ret.Length; i < jmax; ++i) {
			if(i >= imax) {
				ret[i] = 3;
			} else {
				var curr = pkms[i];
				ret[i] = (curr.deaded == false) ? 1 : 2;
			}
		}
		return ret;
	}
}
