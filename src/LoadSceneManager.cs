using UnityEngine;

/// <summary>
/// Loads scenes by name. Entering CreateRole starts a new game: the default game data is made first,
/// so the new-game panel finds it.
/// </summary>
public class LoadSceneManager : MonoSingleton<LoadSceneManager>
{
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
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
        HandleLoadScene.bLoading = false;
    }
}
