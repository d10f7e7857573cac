/*
 * Gathers static helpers that walk a Transform hierarchy to fix up NGUI and rendering components,
 * count fonts and atlases, set up render-queue controllers, parse game-area ranges, and apply
 * fixed changes to the current save data. Most walkers recurse through every descendant, but
 * ChangerFont skips the root and AddMapAreaNode touches only direct children. The To_V_ methods
 * each rewrite specific NPC or player-state fields in DataManager.I.currData.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using Object=UnityEngine.Object;


#region 統一改動腳本 方便以後再修改=========================






public class UnifiedChange
{
    /// <summary>
    /// Incremented by ChangerFont for each label whose font type it changes; nothing in this class
    /// resets it, so it totals across calls.
    /// </summary>
    public static int count = 0;

    /// <summary>
    /// Reassigns each material's shader to the one Shader.Find returns for the same name, on the
    /// renderer's material, sharedMaterial and both material arrays, then repeats for every child.
    /// Reading material and materials gives per-renderer instances, while the shared variants
    /// change the asset materials.
    /// </summary>
    public static void ResetShader(Transform target)
    {
        Renderer renderer0 = target.renderer;
        if (renderer0 != null)
        {
            Material material = renderer0.material;
            if (material != null)
            {
                material.shader = Shader.Find(material.shader.name);
            }
            material = renderer0.sharedMaterial;
            if (material != null)
            {
                material.shader = Shader.Find(material.shader.name);
            }
            if (renderer0.materials != null)
            {
                for (int i = 0, max = renderer0.materials.Length; i < max; i++)
                {
                    material = renderer0.materials[i];
                    if (material != null)
                    {
                        material.shader = Shader.Find(material.shader.name);
                    }
                }
            }
            if (renderer0.sharedMaterials != null)
            {
                for (int i = 0, max = renderer0.sharedMaterials.Length; i < max; i++)
                {
                    material = renderer0.sharedMaterials[i];
                    if (material != null)
                    {
                        material.shader = Shader.Find(material.shader.name);
                    }
                }
            }
        }
        for (int i = 0, max = target.childCount; i < max; i++)
        {
            
            ResetShader(target.GetChild(i));
        }
    }

    /// <summary>
    /// Adds a RecordLabelType to the root and to every descendant that has a UILabel, leaving
    /// existing ones in place.
    /// </summary>
    public static void AddLabelTypeRecord(Transform panel)
    {
        if (panel.GetComponent<UILabel>() != null)
        {
            if (panel.GetComponent<RecordLabelType>() == null)
            {
                panel.gameObject.AddComponent<RecordLabelType>();
            }
        }

        for (int i = 0, max = panel.childCount; i < max; i++)
        {
            Transform transform = panel.GetChild(i);
            AddLabelTypeRecord(transform);
        }
    }

    /// <summary>
    /// Walks descendants only, not panel itself, and switches every RecordLabelType whose fontType
    /// equals f to t, bumping count for each.
    /// </summary>
    public static void ChangerFont(Transform panel, FontType f, FontType t)
    {
        for (int i = 0, max = panel.childCount; i < max; i++)
        {
            Transform transform = panel.GetChild(i);
            RecordLabelType comp = transform.GetComponent<RecordLabelType>();
            if (comp != null && comp.fontType == f)
            {
                count++;
                comp.fontType = t;
            }
            ChangerFont(transform, f, t);
        }
    }

    /// <summary>
    /// Tallies labels per trueTypeFont name, using the key "null" for labels without one, and
    /// tallies how many carry RecordLabelType or SetLabelFont. path grows with "." and each child
    /// name so the log names the label's place in the tree.
    /// </summary>
    public static void CountFont(string path, Transform panel, Dictionary<string, int> datas)
    {
        UILabel label = panel.GetComponent<UILabel>();

        if (label != null)
        {
            string key;
            if (label.trueTypeFont != null)
            {
                key = label.trueTypeFont.name;
            }
            else
            {
                key = "null";
            }

            if (datas.ContainsKey(key))
            {
                datas[key]++;
            }
            else
            {
                datas.Add(key, 1);
            }

            bool hasNot = true;

            if (panel.GetComponent<RecordLabelType>() != null)
            {
                // The indexer increment needs these two keys already present in datas; the caller
                // has to seed them, or a KeyNotFoundException is thrown.
                datas["RecordLabelType"]++;
                hasNot = false;
            }
            if (panel.GetComponent<SetLabelFont>() != null)
            {
                datas["SetLabelFont"]++;
                hasNot = false;
            }

            if (hasNot)
            {
                Debug.Log(path + "没有使用脚本设置字体。");
            }
        }

        for (int i = 0, max = panel.childCount; i < max; i++)
        {
            Transform transform = panel.GetChild(i);
            CountFont(path + "." + transform.name, transform, datas);
        }
    }

    /// <summary>
    /// Counts sprites per atlas name over the root and every descendant; sprites with no atlas are
    /// skipped.
    /// </summary>
    public static void CountAtlas(Transform panel, Dictionary<string, int> datas)
    {
        UISprite sprite = panel.GetComponent<UISprite>();

        if (sprite != null && sprite.atlas != null)
        {
            string key = sprite.atlas.name;

            if (datas.ContainsKey(key))
            {
                datas[key]++;
            }
            else
            {
                datas.Add(key, 1);
            }
        }

        for (int i = 0, max = panel.childCount; i < max; i++)
        {
            Transform transform = panel.GetChild(i);
            CountAtlas(transform, datas);
        }
    }

    /// <summary>
    /// Adds a MapAreaNode with both areas Undefined to each direct child that lacks one; deeper
    /// descendants and existing nodes are left alone.
    /// </summary>
    public static void AddMapAreaNode(Transform panel)
    {
        for (int i = 0, max = panel.childCount; i < max; i++)
        {
            Transform transform = panel.GetChild(i);
            if(transform.GetComponent<MapAreaNode>() == null)
            {
                MapAreaNode node = transform.gameObject.AddComponent<MapAreaNode>();
                node.mapArea = MapAreaType.Undefined;
                node.gameArea = GameAreaType.Undefined;
            }
        }
    }

    /// <summary>
    /// Splits range on '#', dropping empty pieces; a piece with '-' adds every value from its low
    /// to high bound that is defined in GameAreaType, while a plain piece is cast without that
    /// check. For example "1-3#5" gives 1, 2 and 3 where defined, then 5. A range whose low exceeds
    /// its high adds nothing.
    /// </summary>
    public static List<GameAreaType> GetGameAreas(string range)
    {
        List<GameAreaType> list = new List<GameAreaType>();

        string[] s0 = range.Split(new char[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
        for (int i = 0; i < s0.Length; i++)
        {
            if (s0[i].Contains("-"))
            {
                string[] s1 = s0[i].Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                int min = Convert.ToInt32(s1[0]);
                int max = Convert.ToInt32(s1[1]);

                for (int j = min; j <= max; j++)
                {
                    if (Enum.IsDefined(typeof(GameAreaType), j))
                    {
                        list.Add((GameAreaType)j);
                    }
                }
            }
            else
            {
                list.Add((GameAreaType)Convert.ToInt32(s0[i]));
            }
        }

        return list;
    }

    /// <summary>
    /// Each element, or "null", is followed by "_", so [1, null] logs "1_null_".
    /// </summary>
    public static void ShowListLog<T>(List<T> arr)
    {
        string str = string.Empty;
        foreach (T t in arr)
        {
            if (t != null)
            {
                str += t.ToString();
            }
            else
            {
                str += "null";
            }
            str += "_";
        }
        Debug.Log(str);
    }

    /// <summary>
    /// Ensures target has a RenderQCtrl set to Effect, then calls ReGetChilds on the nearest
    /// ancestor that has a RenderQCtrl; only that first ancestor is told.
    /// </summary>
    public static void AddRenderQCtrlX(Transform target)
    {
        RenderQCtrl ctrl = target.GetComponent<RenderQCtrl>();
        if (ctrl == null)
        {
            ctrl = target.gameObject.AddComponent<RenderQCtrl>();
        }
        ctrl.rqcType = RQCType.Effect;

        Transform parent = target.parent;
        while (parent != null)
        {
            ctrl = parent.GetComponent<RenderQCtrl>();
            if (ctrl != null)
            {
                ctrl.ReGetChilds();
                break;
            }
            parent = parent.parent;
        }
    }

    /// <summary>
    /// Adds a Root controller to target and collects controllers for its descendants through
    /// AddRenderQCtrlGD. The root's depth is then read from the UIPanel on root.childs[0], so that
    /// list must be non-empty and its first entry must sit on a UIPanel.
    /// </summary>
    public static void AddRenderQCtrlAuto(GameObject target)
    {
        RenderQCtrl root = target.AddComponent<RenderQCtrl>();
        root.rqcType = RQCType.Root;
        root.childs = new List<RenderQCtrl>();

        // 增加子级
        for (int i = 0, max = target.transform.childCount; i < max; i++)
        {
            AddRenderQCtrlGD(target.transform.GetChild(i), root);
        }
        root.depth = root.childs[0].GetComponent<UIPanel>().depth;
    }

    /// <summary>
    /// Reuses an existing RenderQCtrl or creates one, preferring a UIPanel (whose queue is set to
    /// StartAt) over a UITexture, and copies that component's depth. A found or created controller
    /// is initialized, passed to parent.AddChild and becomes the parent for the whole subtree below
    /// it; objects without one pass their parent straight down, so controllers attach to the
    /// nearest controlled ancestor.
    /// </summary>
    public static void AddRenderQCtrlGD(Transform target, RenderQCtrl parent)
    {
        RenderQCtrl ctrl = target.GetComponent<RenderQCtrl>();

        if(ctrl == null)
        {
            // UIPanel
            UIPanel panel = target.GetComponent<UIPanel>();
            if(panel != null)
            {
                panel.renderQueue = UIPanel.RenderQueue.StartAt;
                ctrl = panel.gameObject.AddComponent<RenderQCtrl>();
                ctrl.rqcType = RQCType.UIPanel;
                ctrl.depth = panel.depth;
            }

            // UITexture
            if (ctrl == null)
            {
                UITexture texture = target.GetComponent<UITexture>();
                if(texture != null)
                {
                    ctrl = texture.gameObject.AddComponent<RenderQCtrl>();
                    ctrl.rqcType = RQCType.UITexture;
                    ctrl.depth = texture.depth;
                }
            }
        }

        if(ctrl != null)
        {
            ctrl.Init();
            if (parent != null) // 增加层级
            {
                parent.AddChild(ctrl);
            }
            parent = ctrl;
        }
        // 继续遍历子物体
        for (int i = 0, max = target.childCount; i < max; i++)
        {
            AddRenderQCtrlGD(target.GetChild(i), parent);
        }

        return;
    }

    /// <summary>
    /// Each To_V_ method writes fixed values onto NPC load records fetched from the current save
    /// data; C4 and C5 only log a warning when their NPC is not found.
    /// </summary>
    public static void To_V_2_0()
    {
        NPCLoadData k10003 = DataManager.I.currData.GetTaskNPCLoadData("k10003");

        k10003.areaType = GameAreaType.FI_T1;
        k10003.loadState = LoadState.LoadAndActive;
        k10003.missionId = 2100;
        k10003.battleState = NPCBattleState.BattleAndSendMissionParam;
        k10003.taskSignType = TaskSignType.AcceptM;
    }

    public static void To_V_2_1_C1()
    {
        NPCLoadData k10003 = DataManager.I.currData.GetTaskNPCLoadData("k10003");

        k10003.loadState = LoadState.LoadAndActive;
        k10003.areaType = GameAreaType.WO_T1;
    }

    public static void To_V_2_1_C2()
    {
        NPCLoadData k10004 = DataManager.I.currData.GetTaskNPCLoadData("k10004");
        k10004.missionId = 2125;
        k10004.battleState = NPCBattleState.BattleAndSendMissionParam;
        k10004.taskSignType = TaskSignType.AcceptM;
    }

    /// <summary>
    /// Looks up the NPC by id within a given area, unlike the task-NPC lookups above, and stops it
    /// from loading.
    /// </summary>
    public static void To_V_2_1_C3()
    {
        NPCLoadData k12135 = DataManager.I.currData.GetNPCLoadData("k12135", GameAreaType.MA_T1);
        k12135.loadState = LoadState.DoNotLoad;
    }

    public static void To_V_2_1_C4()
    {
        NPCLoadData npc = DataManager.I.currData.GetTaskNPCLoadData("k10063");
        if(npc != null)
        {
            npc.areaType = GameAreaType.WA_T1;
            npc.loadState = LoadState.LoadAndActive;
            npc.battleState = NPCBattleState.BattleAndSendMissionParam;
            npc.missionId = 30103;
            npc.taskSignType = TaskSignType.AcceptS;
        }
        else
        {
            Debug.LogWarning("加載NPC失敗");
        }
    }

    public static void To_V_2_1_C5()
    {
        NPCLoadData npc = DataManager.I.currData.GetTaskNPCLoadData("k10062");
        if (npc != null)
        {
            npc.areaType = GameAreaType.MA_T1;
            npc.loadState = LoadState.LoadAndActive;
            npc.battleState = NPCBattleState.BattleAndSendMissionParam;
            npc.missionId = 30100;
            npc.taskSignType = TaskSignType.AcceptS;
        }
        else
        {
            Debug.LogWarning("加載NPC失敗");
        }
    }

    public static void To_V_2_2_C1()
    {
        NPCLoadData npc;

        npc = DataManager.I.currData.GetNPCLoadData("k12134", GameAreaType.MA_T1);
        npc.loadState = LoadState.DoNotLoad;

        npc = DataManager.I.currData.GetNPCLoadData("k12131", GameAreaType.FI_T1);
        npc.loadState = LoadState.DoNotLoad;
    }

    /// <summary>
    /// Normalizes the saved movement state: swim and swim_idle both become swim in water, every
    /// other state becomes idle on land, and isInRun is cleared in both cases.
    /// </summary>
    public static void To_V_2_2_1_C1()
    {
        GameData gameData = DataManager.I.currData;

        if (gameData.playState == PlayState.swim ||
            gameData.playState == PlayState.swim_idle )
        {
            gameData.playState = PlayState.swim;
            gameData.isInRun = false;
            gameData.isInWater = true;
        }
        else
        {
            gameData.playState = PlayState.idle;
            gameData.isInRun = false;
            gameData.isInWater = false;
        }
    }
    
}



#endregion
