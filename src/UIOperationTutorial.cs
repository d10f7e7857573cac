/// <summary>
/// Operation tutorial panel: while one is open, AchievementTool holds its achievement tips back.
/// </summary>
public class UIOperationTutorial : UISingleton<UIOperationTutorial>
{
    void OnDestroy()
    {
        _instance = null;
    }
}
