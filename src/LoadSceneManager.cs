using UnityEngine;

/// <summary>
/// Loads scenes by name. Entering CreateRole starts a new game: the default game data is made first,
/// so the new-game panel finds it. The missions live under Boot from the title on: their shipped
/// states are kept as defaults once, and each entry into Play reads them from the current game data.
/// </summary>
public class LoadSceneManager : MonoSingleton<LoadSceneManager>
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        if (MissionManager.Instance != null)
        {
            MissionManager.Instance.DataDefaultData();
        }
    }

    public void LoadSceneByName(string scene)
    {
        HandleLoadScene.bLoading = true;
        if (scene == SceneName.CreRole)
        {
            HandleLoadScene.bLoadSave = false;
            DataManager.I.SetDefaultData();
        }
        Application.LoadLevel(scene);
        if (scene == SceneName.Play && MissionManager.Instance != null)
        {
            MissionManager.Instance.LoadData();
        }
        HandleLoadScene.bLoading = false;
    }
}
