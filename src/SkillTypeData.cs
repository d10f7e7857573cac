/*
 * Fixed lookup tables for skill effect names. The private skillData maps each effect name to a
 * BattleProp element, and that element is the key type of three dictionaries giving the
 * BattleSound for XL, DD and SJ. GetSkilTypeData returns the element, falling back to
 * BattleProp.None. HasSJ2XL scans six small name lists in a fixed order and returns (BattleSound)0
 * when none holds the name. Every table is built once at type initialization; all except skillData
 * are public, mutable static fields, so any caller's change is seen by every other.
 */
using UnityEngine;
using System.Collections.Generic;

public static class SkillTypeData
{
	/// <summary>
	/// Covers each name from skillfx1001 to skillfx1186 exactly once, in these runs: None
	/// 1001–1024, Wood 1025–1046, Water 1047–1068, Wind 1069–1088, Fire 1089–1105, Soil 1106–1117,
	/// None 1118–1122, Water 1123–1125, Machinery 1126–1159, None 1160 and Thunder 1161–1186. The
	/// initializer calls Add, so a duplicated key throws during type initialization, and every
	/// member of SkillTypeData then fails with TypeInitializationException.
	/// </summary>
	static Dictionary<string,BattleProp> skillData = 
	new Dictionary<string,BattleProp>(){ {"skillfx1025", BattleProp.Wood }, {"skillfx1026", BattleProp.Wood }, {"skillfx1027", BattleProp.Wood }, {"skillfx1028", BattleProp.Wood }, 
		{"skillfx1029", BattleProp.Wood }, {"skillfx1030", BattleProp.Wood }, {"skillfx1031", BattleProp.Wood }, {"skillfx1032", BattleProp.Wood }, {"skillfx1033", BattleProp.Wood }, 
		{"skillfx1034", BattleProp.Wood }, {"skillfx1035", BattleProp.Wood }, {"skillfx1036", BattleProp.Wood }, {"skillfx1037", BattleProp.Wood }, {"skillfx1038", BattleProp.Wood }, 
		{"skillfx1039", BattleProp.Wood }, {"skillfx1040", BattleProp.Wood }, {"skillfx1041", BattleProp.Wood }, {"skillfx1042", BattleProp.Wood }, {"skillfx1043", BattleProp.Wood }, 
		{"skillfx1044", BattleProp.Wood }, {"skillfx1045", BattleProp.Wood }, {"skillfx1046", BattleProp.Wood }, 
		{"skillfx1047", BattleProp.Water }, {"skillfx1048", BattleProp.Water }, {"skillfx1049", BattleProp.Water }, {"skillfx1050", BattleProp.Water }, {"skillfx1051", BattleProp.Water }, 
		{"skillfx1052", BattleProp.Water }, {"skillfx1053", BattleProp.Water }, {"skillfx1054", BattleProp.Water }, {"skillfx1055", BattleProp.Water }, {"skillfx1056", BattleProp.Water }, 
		{"skillfx1057", BattleProp.Water }, {"skillfx1058", BattleProp.Water }, {"skillfx1059", BattleProp.Water }, {"skillfx1060", BattleProp.Water }, {"skillfx1061", BattleProp.Water }, 
		{"skillfx1062", BattleProp.Water }, {"skillfx1063", BattleProp.Water }, {"skillfx1064", BattleProp.Water }, {"skillfx1065", BattleProp.Water }, {"skillfx1066", BattleProp.Water }, 
		{"skillfx1067", BattleProp.Water }, {"skillfx1068", BattleProp.Water }, {"skillfx1123", BattleProp.Water }, {"skillfx1124", BattleProp.Water }, {"skillfx1125", BattleProp.Water }, 
		{"skillfx1069", BattleProp.Wind }, {"skillfx1070", BattleProp.Wind }, {"skillfx1071", BattleProp.Wind }, {"skillfx1072", BattleProp.Wind }, {"skillfx1073", BattleProp.Wind }, 
		{"skillfx1074", BattleProp.Wind }, {"skillfx1075", BattleProp.Wind }, {"skillfx1076", BattleProp.Wind }, {"skillfx1077", BattleProp.Wind }, {"skillfx1078", BattleProp.Wind }, 
		{"skillfx1079", BattleProp.Wind }, {"skillfx1080", BattleProp.Wind }, {"skillfx1081", BattleProp.Wind }, {"skillfx1082", BattleProp.Wind }, {"skillfx1083", BattleProp.Wind }, 
		{"skillfx1084", BattleProp.Wind }, {"skillfx1085", BattleProp.Wind }, {"skillfx1086", BattleProp.Wind }, {"skillfx1087", BattleProp.Wind }, {"skillfx1088", BattleProp.Wind }, 
		{"skillfx1089", BattleProp.Fire }, {"skillfx1090", BattleProp.Fire }, {"skillfx1091", BattleProp.Fire }, {"skillfx1092", BattleProp.Fire }, {"skillfx1093", BattleProp.Fire }, 
		{"skillfx1094", BattleProp.Fire }, {"skillfx1095", BattleProp.Fire }, {"skillfx1096", BattleProp.Fire }, {"skillfx1097", BattleProp.Fire }, {"skillfx1098", BattleProp.Fire }, 
		{"skillfx1099", BattleProp.Fire }, {"skillfx1100", BattleProp.Fire }, {"skillfx1101", BattleProp.Fire }, {"skillfx1102", BattleProp.Fire }, {"skillfx1103", BattleProp.Fire }, 
		{"skillfx1104", BattleProp.Fire }, {"skillfx1105", BattleProp.Fire }, {"skillfx1106", BattleProp.Soil }, {"skillfx1107", BattleProp.Soil }, {"skillfx1108", BattleProp.Soil }, 
		{"skillfx1109", BattleProp.Soil }, {"skillfx1110", BattleProp.Soil }, {"skillfx1111", BattleProp.Soil }, {"skillfx1112", BattleProp.Soil }, {"skillfx1113", BattleProp.Soil }, 
		{"skillfx1114", BattleProp.Soil }, {"skillfx1115", BattleProp.Soil }, {"skillfx1116", BattleProp.Soil }, {"skillfx1117", BattleProp.Soil }, 
		{"skillfx1001", BattleProp.None }, {"skillfx1002", BattleProp.None }, {"skillfx1003", BattleProp.None }, {"skillfx1004", BattleProp.None }, {"skillfx1005", BattleProp.None }, 
		{"skillfx1006", BattleProp.None }, {"skillfx1007", BattleProp.None }, {"skillfx1008", BattleProp.None }, {"skillfx1009", BattleProp.None }, {"skillfx1010", BattleProp.None }, 
		{"skillfx1011", BattleProp.None }, {"skillfx1012", BattleProp.None }, {"skillfx1013", BattleProp.None }, {"skillfx1014", BattleProp.None }, {"skillfx1015", BattleProp.None }, 
		{"skillfx1016", BattleProp.None }, {"skillfx1017", BattleProp.None }, {"skillfx1018", BattleProp.None }, {"skillfx1019", BattleProp.None }, {"skillfx1020", BattleProp.None }, 
		{"skillfx1021", BattleProp.None }, {"skillfx1022", BattleProp.None }, {"skillfx1023", BattleProp.None }, {"skillfx1024", BattleProp.None }, {"skillfx1118", BattleProp.None }, 
		{"skillfx1119", BattleProp.None }, {"skillfx1120", BattleProp.None }, {"skillfx1121", BattleProp.None }, {"skillfx1122", BattleProp.None }, {"skillfx1160", BattleProp.None }, 
		{"skillfx1126", BattleProp.Machinery }, {"skillfx1127", BattleProp.Machinery }, {"skillfx1128", BattleProp.Machinery }, {"skillfx1129", BattleProp.Machinery }, {"skillfx1130", BattleProp.Machinery }, 
		{"skillfx1131", BattleProp.Machinery }, {"skillfx1132", BattleProp.Machinery }, {"skillfx1133", BattleProp.Machinery }, {"skillfx1134", BattleProp.Machinery }, {"skillfx1135", BattleProp.Machinery }, 
		{"skillfx1136", BattleProp.Machinery }, {"skillfx1137", BattleProp.Machinery }, {"skillfx1138", BattleProp.Machinery }, {"skillfx1139", BattleProp.Machinery }, {"skillfx1140", BattleProp.Machinery }, 
		{"skillfx1141", BattleProp.Machinery }, {"skillfx1142", BattleProp.Machinery }, {"skillfx1143", BattleProp.Machinery }, {"skillfx1144", BattleProp.Machinery }, {"skillfx1145", BattleProp.Machinery }, 
		{"skillfx1146", BattleProp.Machinery }, {"skillfx1147", BattleProp.Machinery }, {"skillfx1148", BattleProp.Machinery }, {"skillfx1149", BattleProp.Machinery }, {"skillfx1150", BattleProp.Machinery }, 
		{"skillfx1151", BattleProp.Machinery }, {"skillfx1152", BattleProp.Machinery }, {"skillfx1153", BattleProp.Machinery }, {"skillfx1154", BattleProp.Machinery }, {"skillfx1155", BattleProp.Machinery }, 
		{"skillfx1156", BattleProp.Machinery }, {"skillfx1157", BattleProp.Machinery }, {"skillfx1158", BattleProp.Machinery }, {"skillfx1159", BattleProp.Machinery }, 
		{"skillfx1161", BattleProp.Thunder }, {"skillfx1162", BattleProp.Thunder }, {"skillfx1163", BattleProp.Thunder }, {"skillfx1164", BattleProp.Thunder }, {"skillfx1165", BattleProp.Thunder }, 
		{"skillfx1166", BattleProp.Thunder }, {"skillfx1167", BattleProp.Thunder }, {"skillfx1168", BattleProp.Thunder }, {"skillfx1169", BattleProp.Thunder }, {"skillfx1170", BattleProp.Thunder }, 
		{"skillfx1171", BattleProp.Thunder }, {"skillfx1172", BattleProp.Thunder }, {"skillfx1173", BattleProp.Thunder }, {"skillfx1174", BattleProp.Thunder }, {"skillfx1175", BattleProp.Thunder }, 
		{"skillfx1176", BattleProp.Thunder }, {"skillfx1177", BattleProp.Thunder }, {"skillfx1178", BattleProp.Thunder }, {"skillfx1179", BattleProp.Thunder }, {"skillfx1180", BattleProp.Thunder }, 
		{"skillfx1181", BattleProp.Thunder }, {"skillfx1182", BattleProp.Thunder }, {"skillfx1183", BattleProp.Thunder }, {"skillfx1184", BattleProp.Thunder }, {"skillfx1185", BattleProp.Thunder }, 
		{"skillfx1186", BattleProp.Thunder }
	};
	
	/// <summary>
	/// Each of these lists holds two effect names. They are public, mutable lists, so an Add or
	/// Remove anywhere changes them for every reader.
	/// </summary>
	public static List<string> zhuaList = new List<string>(){ "skillfx1091", "skillfx1018" };
	public static List<string> daoList = new List<string>(){ "skillfx1076", "skillfx1078" };
	
	/// <summary>
	/// HasSJ2XL checks these lists in the order Phi, Water, Wood, Wind, Fire, Soil. No name
	/// currently appears in two lists, so the order does not change any result today; a name added
	/// to two lists would get the earlier list's sound. skillfx1004 and skillfx1005 are absent
	/// here, although skillData maps them to None.
	/// </summary>
	public static List<string> singlePhiXLList = new List<string>(){"skillfx1001", "skillfx1002", "skillfx1003", "skillfx1006", "skillfx1007", 
		"skillfx1008", "skillfx1009", "skillfx1010"};
	public static List<string> singleWaterXLList = new List<string>(){"skillfx1047", "skillfx1048"};
	public static List<string> singleWoodXLList = new List<string>(){"skillfx1029"};
	public static List<string> singleWindXLList = new List<string>(){"skillfx1069", "skillfx1070"};
	public static List<string> singleFireXLList = new List<string>(){"skillfx1089"};
	public static List<string> singleSoilXLList = new List<string>(){"skillfx1106"};
	
	/// <summary>
	/// Has no Wind key, so dicSoundXL[BattleProp.Wind] throws KeyNotFoundException. HasSJ2XL maps
	/// the two names in singleWindXLList to OrdPower.
	/// </summary>
	public static Dictionary<BattleProp,BattleSound> dicSoundXL = new Dictionary<BattleProp, BattleSound>() {
		{BattleProp.Wood, BattleSound.WoodXL}, {BattleProp.Fire, BattleSound.FireXL}, {BattleProp.Water, BattleSound.WaterXL}, {BattleProp.Soil, BattleSound.SoilXL},
		{BattleProp.None, BattleSound.OrdPower}, {BattleProp.Machinery, BattleSound.MachinePower}, {BattleProp.Thunder, BattleSound.ThunderPower}
	};
	
	/// <summary>
	/// Has no None key. Any name that GetSkilTypeData resolves to None, including unknown names,
	/// therefore throws KeyNotFoundException when used with this indexer; for example, skillfx1001
	/// gives None and then throws here.
	/// </summary>
	public static Dictionary<BattleProp,BattleSound> dicSoundDD = new Dictionary<BattleProp, BattleSound>() {
		{BattleProp.Wood, BattleSound.WoodDD}, {BattleProp.Fire, BattleSound.FireDD}, {BattleProp.Wind, BattleSound.WindDD}, {BattleProp.Soil, BattleSound.SoilDD},
		{BattleProp.Water, BattleSound.WaterBallistic}, {BattleProp.Machinery, BattleSound.MachineBallistic}, {BattleProp.Thunder, BattleSound.ThunderBallistic}
	};
	
	/// <summary>
	/// Has keys for all eight elements used in skillData. Machinery and Thunder both map to
	/// MachineHit.
	/// </summary>
	public static Dictionary<BattleProp,BattleSound> dicSoundSJ = new Dictionary<BattleProp, BattleSound>() {
		{BattleProp.Fire, BattleSound.FireSJ}, {BattleProp.Water, BattleSound.WaterSJ}, {BattleProp.Wind, BattleSound.WindSJ}, {BattleProp.Soil, BattleSound.SoilSJ},
		{BattleProp.Wood, BattleSound.GrassHi}, {BattleProp.None, BattleSound.PhysicalImpact}, {BattleProp.Machinery, BattleSound.MachineHit}, {BattleProp.Thunder, BattleSound.MachineHit}
	};
	
	/// <summary>
	/// An unknown effect name returns BattleProp.None.
	/// </summary>
	public static BattleProp GetSkilTypeData(string skillNum)
	{
		// Uses two lookups: ContainsKey, then the indexer. For example, skillfx1123 gives Water,
		// skillfx1004 gives None, and skillfx1187 also gives None through the fallback, so a
		// caller cannot tell listed None entries from unknown names. A null name makes ContainsKey
		// throw ArgumentNullException.
		if(skillData.ContainsKey(skillNum))
		{
			return skillData[skillNum];
		}
		return BattleProp.None;
	}
	
	/// <summary>
	/// There is has skill's XL sound.
	/// </summary>
	/// <returns>The has sj2xl.</returns>
	/// <param name="skillName">Skill name.</param>
	public static BattleSound HasSJ2XL(string skillName)
	{
		// Each check is a linear IndexOf, and the first list that holds the name decides the
		// result. For example, skillfx1047 gives WaterXL, skillfx1106 gives SoilXL, and
		// skillfx1011 matches no list.
		if( singlePhiXLList.IndexOf( skillName ) != -1 )
		{
			return BattleSound.OrdPower;	
		}
		if( singleWaterXLList.IndexOf( skillName ) != -1 )
		{
			return BattleSound.WaterXL;	
		}
		if( singleWoodXLList.IndexOf( skillName ) != -1 )
		{
			return BattleSound.WoodXL;	
		}
		// Wind names return OrdPower, the same value as the Phi list.
		if( singleWindXLList.IndexOf( skillName ) != -1 )
		{
			return BattleSound.OrdPower;
		}
		if( singleFireXLList.IndexOf( skillName ) != -1 )
		{
			return BattleSound.FireXL;
		}
		if( singleSoilXLList.IndexOf( skillName ) != -1 )
		{
			return BattleSound.SoilXL;
		}
		// (BattleSound)0 is the no-match result, whichever enum value that number is. A null name
		// also ends here, because List.IndexOf accepts null and returns -1.
		return 0;
	}
}
