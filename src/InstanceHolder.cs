/*
 * Singleton component that holds serialized references to the game's data manager assets and hands
 * them out through getters, which the managers' static Instance properties use. On Awake it
 * creates three handler objects, initializes item, battle and game data, adds the function-open
 * component, and creates persistent texture and battle managers.
 */
using UnityEngine;

public class InstanceHolder : MonoSingleton<InstanceHolder> 
{
    [SerializeField]
    private DialogMgr dialogMgr;
    [SerializeField]
    private DaldedorMgr daldedorMgr;
    [SerializeField]
    private BattleDataMgr battleDataMgr;
    [SerializeField]
    private SkillDataMgr skillDataMgr;
    [SerializeField]
    private AchievementMan achievementMan;

    [SerializeField]
    private GameCenterAwardDataMgr gameCenterAwardDataMgr;

    public DialogMgr GetDialogMgr() { return dialogMgr; }
    public DaldedorMgr GetDaldedorMgr() { return daldedorMgr; }
    public BattleDataMgr GetBattleDataMgr() { return battleDataMgr; }
    public SkillDataMgr GetSkillDataMgr() { return skillDataMgr; }
    public AchievementMan GetAchievementMan() { return achievementMan; }
    public GameCenterAwardDataMgr GetGCADMgr() { return gameCenterAwardDataMgr; }

    void Awake()
    {
        // OpenIAB
        GameObject openIabManager = new GameObject("OpenIABEventManager");
        openIabManager.AddComponent<OpenIABEventManager>();

        // OpenIAB Handler
        GameObject openIabhandler = new GameObject("OpenIABHandler");
        openIabhandler.AddComponent<OpenIABHandler>();

        // GameCenter Handler
        GameObject gameCenterhandler= new GameObject("GameCenterHandler");
        gameCenterhandler.AddComponent<GameCenterHandler>();


        // These run after the handler objects exist and before the persistent managers are
        // created; battleDataMgr is the serialized field, so it must be assigned in the inspector.
        ItemMgr.Instance.Init();
        battleDataMgr.Init();
        DataManager.I.Init();

        FunctionOpen fo = gameObject.AddComponent<FunctionOpen>();
        fo.Init();

        TextureMgr mgr = new GameObject("TextureMgr").AddComponent<TextureMgr>();
        // These are new root objects, which DontDestroyOnLoad needs, so they survive scene loads.
        DontDestroyOnLoad(mgr.gameObject);

		BattleMgr bm = new GameObject ("BattleMgr").AddComponent<BattleMgr> ();
		DontDestroyOnLoad (bm.gameObject);

		LBattleMgr lb = new GameObject("LBattleMgr").AddComponent<LBattleMgr>();
		DontDestroyOnLoad (lb.gameObject);
    }
}
