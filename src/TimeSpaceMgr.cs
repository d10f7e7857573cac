/*
 * Drives a layered dungeon whose progress lives in DataManager.I.currData.tsLayerData. There,
 * inLayer is the current layer (0 means outside), maxLayer is the highest reached, lockState is 0
 * or Clean, and reviveTimes counts the revives left. EnterLayer and TryTriggerLoadEvent load the
 * layer panel and the scene-object bundle before building a layer. TryTriggerClickEvent and
 * TryTriggerMoveEvent turn input into a fight or a box opening, a step to the next layer, or Exit.
 * The three slot objects are children named after their slot position, and every step finds,
 * reuses or destroys them by that name.
 */
using UnityEngine;
using System.Collections.Generic;

public class TimeSpaceMgr : MonoSingleton<TimeSpaceMgr>
{
    [SerializeField]
    TimeSpaceDataMgr dataMgr;

    public const string PrefabName = "tssceneobj";
    public const string BoxName = "box";

    public const int MaxReviveTimes = 3;
    /// <summary>
    /// Written to lockState when a fight is won or a box is opened. EnterLayer, EnterNextLayer,
    /// Exit and Release write 0 instead.
    /// </summary>
    public const int Clean = 1;
    public const int MaxLayer = 30;

    /// <summary>
    /// Diamonds spent per revive. A revive is offered only when at least this many are held.
    /// </summary>
    public const int DiamondPay = 20;

    /// <summary>
    /// Template for the slot objects. It is set when the bundle finishes loading and is destroyed
    /// with the other children by Release.
    /// </summary>
    GameObject prefab;

    TimeSpaceBattleData GetTSBattleData(int layer)
    {
        if (IsBattleLayer(layer))
        {
            return dataMgr.GetBattle(layer);
        }
        return null;
    }

    /// <summary>
    /// ids and amounts are new empty lists whenever this method itself returns false, which happens
    /// for a battle layer or a layer with no award entry.
    /// </summary>
    bool GetTSAwardData(int layer, out List<int> ids, out List<int> amounts)
    {
        ids = new List<int>();
        amounts = new List<int>();

        if (!IsBattleLayer(layer))
        {
            var tsad = dataMgr.GetAward(layer);
            if (tsad != null)
            {
                return tsad.GetAwardInfo(out ids, out amounts);
            }
        }

        return false;
    }

    bool IsBattleLayer(int layer)
    {
        // Multiples of 5 are award layers and the rest are battles, while 0 or below is neither.
        // Example: 12 is a battle and 15 is an award.
        return (layer > 0 && layer % 5 != 0);
    }

    /// <summary>
    /// Refreshes the layer panel. It then removes the three slot objects of a cleaned layer, or
    /// otherwise makes sure each slot has one, placed on its tile and showing an opponent image or
    /// the box.
    /// </summary>
    void UpdateSceneObjs()
    {
        if (UISingleton<UITimeSpaceLayer>.Instance != null)
        {
            UISingleton<UITimeSpaceLayer>.Instance.UpdatePanel(DataManager.I.currData.tsLayerData.inLayer);
        }

        if (DataManager.I.currData.tsLayerData.IsCleaned())
        {
            for (int i = 0; i < 3; ++i)
            {
                var sceneObj = this.transform.FindChild(dataMgr.GetPos(i).ToString());
                if (sceneObj != null)
                {
                    Destroy(sceneObj.gameObject);
                }
            }
        }
        else
        {
            for (int i = 0; i < 3; ++i)
            {
                var sceneObj = this.transform.FindChild(dataMgr.GetPos(i).ToString());

                var image = string.Empty;

                if (IsBattleLayer(DataManager.I.currData.tsLayerData.inLayer))
                {
                    // The slot index picks the opponent, so the layer's aiId needs at least three
                    // entries. The AI id maps to a creature id whose database image is shown.
                    var ai = GetTSBattleData(DataManager.I.currData.tsLayerData.inLayer).aiId[i];
                    ai = DaldedorMgr.Instance.GetDaldedorAISettings(ai).daldedorId;
                    image = DaldedorMgr.Instance.GetDaldedorDataInDB(ai).image;
                }
                else
                {
                    image = BoxName;
                }

                if (sceneObj == null)
                {
                    // A missing slot is cloned from prefab and named after its position, so later
                    // FindChild calls locate it.
                    var cloneObj = NGUITools.AddChild(this.gameObject, prefab);
                    cloneObj.name = dataMgr.GetPos(i).ToString();
                    sceneObj = cloneObj.transform;
                }

                sceneObj.position = tk2dTileMapExtend.GetTilePosition(MapManager.Instance.currMap.showMap,
                    (int)dataMgr.GetPos(i).x, (int)dataMgr.GetPos(i).y, 9);

                sceneObj.GetComponent<TSSceneObj>().UpdatePanel(image);
            }
        }
    }

    void FadeInOutAndUpdateSceneObjs()
    {
        GameUIControl.Instance.NotAllowControl();

        // The exit point lies in the layer area, so each new layer starts there. UpdateSceneObjs
        // and AllowControl are passed as the travel's callbacks.
        MapManager.Instance.FastTravel(dataMgr.GetExit(), UpdateSceneObjs, GameUIControl.Instance.AllowControl);
    }

    public bool IsInTS()
    {
        return DataManager.I.currData.tsLayerData.inLayer > 0;
    }

    /// <summary>
    /// Acts only in area MA_T1_H8_L1, and returns true at once although loading continues
    /// asynchronously.
    /// </summary>
    public bool TryTriggerLoadEvent()
    {
        if (TransferManager.Instance.currGameArea == GameAreaType.MA_T1_H8_L1)
        {
            // On the first visit, layer 1 is unlocked and revives start at the full count.
            if (DataManager.I.currData.tsLayerData == null)
            {
                DataManager.I.currData.tsLayerData = new TSLayerData();
                DataManager.I.currData.tsLayerData.maxLayer = 1;
                DataManager.I.currData.tsLayerData.reviveTimes = MaxReviveTimes;
            }

            System.Action<GameObject> loadPrefabEnd = (obj) =>
            {
                obj.transform.parent = transform;
                prefab = obj;
                UnifiedChange.ResetShader(prefab.transform);

                GameUIControl.Instance.AllowControl();

                UpdateSceneObjs();
            };

            // The order is: the panel loads, the code waits until UITimeSpaceLayer exists, then
            // refreshes it, locks control and loads the bundle. loadPrefabEnd re-enables control
            // and builds the slots.
            System.Action<GameObject> loadUIEnd = (go) =>
            {
                LogicHelper.WaitFor(() =>
                {
                    return UISingleton<UITimeSpaceLayer>.Instance != null;
                }, 1, () =>
                {
                    UISingleton<UITimeSpaceLayer>.Instance.UpdatePanel(DataManager.I.currData.tsLayerData.inLayer);

                    GameUIControl.Instance.NotAllowControl();

                    MonoSingleton<ABundleLoad>.Instance.LoadABundleByName(PrefabName + ".unity3d",
                        PrefabName, loadPrefabEnd);
                });
            };

            GameUIControl.Instance.LoadUINP(GameUIType.pnl_timespace_layer, loadUIEnd);

            return true;
        }
        return false;
    }

    /// <summary>
    /// Only facing up counts, and only the x column is checked, which must equal one slot's x. A
    /// cleaned layer or an x that matches no slot returns false.
    /// </summary>
    public bool TryTriggerClickEvent(int x, RoleDir dir)
    {
        if (dir == RoleDir.up)
        {
            for (int i = 0; i < 3; ++i)
            {
                var scenePos = dataMgr.GetPos(i);

                if (x == (int)scenePos.x)
                {
                    if (!DataManager.I.currData.tsLayerData.IsCleaned())
                    {
                        var isBattle = IsBattleLayer(DataManager.I.currData.tsLayerData.inLayer);

                        GameUIControl.Instance.NotAllowControl();

                        var alert = isBattle
                            ? Localization.Get("k5190")
                            : Localization.Get("k5191");

                        UISingleton<UIConfirmationBox>.Instance.Show(alert,
                        () =>
                        {
                            GameUIControl.Instance.AllowControl();

                            // i still holds the matched slot here, because the method returns
                            // right after Show and the loop never advances again.
                            TryBattleOrGetAwards(i);
                        },
                        GameUIControl.Instance.AllowControl);

                        return true;
                    }

                    break;
                }
            }
        }

        return false;
    }

    public void OpenUIMenu()
    {
        GameUIControl.Instance.NotAllowControl();

        GameUIControl.Instance.LoadUINP(GameUIType.pnl_timespace, null);
    }

    /// <summary>
    /// Only event 71 is handled. In MA_T1, facing up opens the menu. In the layer area, moving down
    /// below row 210 asks to exit and moving up above it goes to the next layer, and 210 is the row
    /// the three slots stand on.
    /// </summary>
    public bool TryTriggerMoveEvent(int eId, int x, int y, RoleDir dir)
    {
        if (eId == 71)
        {
            switch (TransferManager.Instance.currGameArea)
            {
                case GameAreaType.MA_T1:
                    if (dir == RoleDir.up)
                    {
                        OpenUIMenu();

                        return true;
                    }

                    break;

                case GameAreaType.MA_T1_H8_L1:
                    switch (dir)
                    {
                        case RoleDir.down:
                            if (y < 210)
                            {
                                GameUIControl.Instance.NotAllowControl();

                                var alert = Localization.Get("k5192");

                                UISingleton<UIConfirmationBox>.Instance.Show(alert, () =>
                                {
                                    GameUIControl.Instance.AllowControl();

                                    Exit();
                                },
                                GameUIControl.Instance.AllowControl);

                                return true;
                            }
                            break;

                        case RoleDir.up:
                            if (y > 210)
                            {
                                EnterNextLayer();

                                return true;
                            }
                            break;
                    }

                    break;
            }
        }

        return false;
    }

    /// <summary>
    /// On a battle layer, hides the panel, clears the slots and their textures, then fights the
    /// opponent at index. On an award layer, lets the box object play first and then rolls and
    /// grants its reward.
    /// </summary>
    void TryBattleOrGetAwards(int index)
    {
        if (IsBattleLayer(DataManager.I.currData.tsLayerData.inLayer))
        {
            TimeSpaceBattleData tsbd = GetTSBattleData(DataManager.I.currData.tsLayerData.inLayer);

            if (UISingleton<UITimeSpaceLayer>.Instance != null)
            {
                UISingleton<UITimeSpaceLayer>.Instance.SetActive(false);
            }

            for (int i = 0; i < 3; ++i)
            {
                var sceneObj = this.transform.FindChild(dataMgr.GetPos(i).ToString());
                if (sceneObj != null)
                {
                    Destroy(sceneObj.gameObject);
                }
            }

            if (ResourceMgr<Texture, TextureMgr>.Instance != null)
                ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(TSSceneObj.GroupId);

            tsbd.StartBattle(index, (BattleResult result) => {

                if (UISingleton<UITimeSpaceLayer>.Instance != null)
                {
                    UISingleton<UITimeSpaceLayer>.Instance.SetActive(true);
                }

                // A win marks the layer Clean. A loss with revives left and at least DiamondPay
                // diamonds rebuilds the slots and offers a revive. Accepting costs the diamonds
                // and one revive and restores HP and PP, and the layer stays uncleared so it can
                // be fought again, while declining exits. Example: 1 revive and 25 diamonds gets
                // the offer, accepting leaves 0 and 5, and the next loss exits directly.
                if (result.leftWinner)
                {
                    DataManager.I.currData.tsLayerData.lockState = Clean;
                }
                else if (DataManager.I.currData.tsLayerData.reviveTimes > 0
                    && DataManager.I.currData.GetDiamond() >= DiamondPay)
                {
                    UpdateSceneObjs();

                    UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5193"),
                    () =>
                    {
                        DataManager.I.currData.ChangeDiamond(-DiamondPay);
                        DataManager.I.currData.tsLayerData.reviveTimes--;
                        DataManager.I.currData.ResetAllHpAndPP();
                    },
                    () =>
                    {
                        Exit();
                    });
                }
                else
                {
                    Exit();
                }
            });
        }
        else
        {
            var sceneObj = this.transform.FindChild(dataMgr.GetPos(index).ToString());
            // The layer is marked Clean whether or not the roll gave any award.
            sceneObj.GetComponent<TSSceneObj>().ClickBoxObj(()=> {

                List<int> ids, amounts;

                if (GetTSAwardData(DataManager.I.currData.tsLayerData.inLayer, out ids, out amounts))
                {
                    MonoSingleton<MissionManager>.Instance.ApplyAwards(ids, amounts);
                }

                DataManager.I.currData.tsLayerData.lockState = Clean;

                for (int i = 0; i < 3; ++i)
                {
                    var cld = this.transform.FindChild(dataMgr.GetPos(i).ToString());
                    if (cld != null)
                    {
                        Destroy(cld.gameObject);
                    }
                }
                if (ResourceMgr<Texture, TextureMgr>.Instance != null)
                    ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(TSSceneObj.GroupId);
            });
        }
    }

    /// <summary>
    /// Runs as the FastTravel callback of Exit. It clears inLayer and lockState again and destroys
    /// every child, including the loaded prefab, so each entry loads the bundle anew.
    /// </summary>
    void Release()
    {
        DataManager.I.currData.tsLayerData.inLayer = 0;
        DataManager.I.currData.tsLayerData.lockState = 0;

        for (int i = transform.childCount - 1; i >= 0; --i)
        {
            var cld = this.transform.GetChild(i);
            if (cld != null)
            {
                Destroy(cld.gameObject);
            }
        }

        if (ResourceMgr<Texture, TextureMgr>.Instance != null)
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(TSSceneObj.GroupId);
    }

    void Exit()
    {
        // Restores HP and PP, refills revives and sets the layer state back to 0 before travelling
        // to the entrance, where Release finishes the cleanup.
        DataManager.I.currData.ResetAllHpAndPP();
        DataManager.I.currData.tsLayerData.reviveTimes = MaxReviveTimes;
        DataManager.I.currData.tsLayerData.inLayer = 0;
        DataManager.I.currData.tsLayerData.lockState = 0;
        DataManager.I.currData.tsLayerData.reviveTimes = MaxReviveTimes;

        if (UISingleton<UITimeSpaceLayer>.Instance != null)
        {
            GameUIControl.Instance.DeletePanel(UISingleton<UITimeSpaceLayer>.Instance.gameObject);
        }

        GameUIControl.Instance.NotAllowControl();

        MapManager.Instance.FastTravel(dataMgr.GetEntrance(), Release, GameUIControl.Instance.AllowControl);
    }

    void EnterNextLayer()
    {
        // Shows a message and stays put at MaxLayer or on an uncleared layer, and otherwise
        // advances one layer. Example: from a cleaned layer 4 with maxLayer 4, inLayer and
        // maxLayer become 5, the floor mission is notified, and layer 5 is an award layer.
        if (DataManager.I.currData.tsLayerData.inLayer >= MaxLayer)
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5194"), null);
        }
        else if (!DataManager.I.currData.tsLayerData.IsCleaned())
        {
            UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k5195"), null);
        }
        else
        {
            DataManager.I.currData.tsLayerData.inLayer++;

            if(DataManager.I.currData.tsLayerData.inLayer <= 5)
                MonoSingleton<MissionManager>.Instance.SendParam(new STFloors { hashId = 30101, currentfloor = DataManager.I.currData.tsLayerData.inLayer });

            if (DataManager.I.currData.tsLayerData.maxLayer < DataManager.I.currData.tsLayerData.inLayer)
            {
                DataManager.I.currData.tsLayerData.maxLayer = DataManager.I.currData.tsLayerData.inLayer;
            }

            DataManager.I.currData.tsLayerData.lockState = 0;

            for (int i = 0; i < 3; ++i)
            {
                var cld = this.transform.FindChild(dataMgr.GetPos(i).ToString());
                if (cld != null)
                {
                    Destroy(cld.gameObject);
                }
            }

            if (ResourceMgr<Texture, TextureMgr>.Instance != null)
                ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(TSSceneObj.GroupId);

            FadeInOutAndUpdateSceneObjs();
        }
    }

    public bool EnterLayer(int layer)
    {
        // Accepts only layers 1 to maxLayer and only from area MA_T1. For example, with maxLayer
        // 7, EnterLayer(8) returns false.
        if (layer <= 0 || layer > DataManager.I.currData.tsLayerData.maxLayer
            || TransferManager.Instance.currGameArea != GameAreaType.MA_T1)
        {
            return false;
        }

        DataManager.I.currData.tsLayerData.inLayer = layer;
        DataManager.I.currData.tsLayerData.lockState = 0;
        // Here the bundle loads before the panel, the reverse of TryTriggerLoadEvent. Control is
        // re-enabled once the panel exists, and FadeInOutAndUpdateSceneObjs then locks it again
        // for the travel.
        System.Action<GameObject> loadEnd = (obj) =>
        {
            obj.transform.parent = transform;
            prefab = obj;
            UnifiedChange.ResetShader(prefab.transform);
            GameUIControl.Instance.LoadUINP(GameUIType.pnl_timespace_layer, (ui) => {

                LogicHelper.WaitFor(()=> {

                    return UISingleton<UITimeSpaceLayer>.Instance != null;

                }, 1, ()=> 
                {
                    GameUIControl.Instance.AllowControl();

                    FadeInOutAndUpdateSceneObjs();
                });
            });
        };

        MonoSingleton<ABundleLoad>.Instance.LoadABundleByName(
            PrefabName + ".unity3d", PrefabName, loadEnd);

        return true;
    }
}
