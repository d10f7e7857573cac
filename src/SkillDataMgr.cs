/*
 * A ScriptableObject asset holding the skills' base records. Instance is fetched from
 * InstanceHolder on first use and cached; GetData scans the list linearly and returns the first
 * record whose hashId matches, or null when there is none or the list is null.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 数据库中存储着技能基础数值
/// </summary>
public class SkillDataMgr : ScriptableObject{
	static SkillDataMgr _instance;
	public static SkillDataMgr Instance {
		get {
			if (_instance == null) {
				_instance = InstanceHolder.Instance.GetSkillDataMgr();
			}
			return _instance;
		}
	}

	public List<SkillDataInDB> database = new List<SkillDataInDB>();

	
	public SkillDataInDB GetData(int skillId) {
		if (database == null) {
			return null;
		}
		for (int i = 0, imax = database.Count; i < imax; i++) {
			var item = database[i];
			if (item.hashId == skillId) {
				return item;
			}
		}
		return null;
	}

}
