/*
 * Holds dialog mission data. Its step runs only when IsDoneStep is set and stepInfo exists; it
 * then copies stepInfo's area, load state, battle state and mission ID onto the named NPC's load
 * data.
 */
using UnityEngine;

public class DialogMission : Mission
{
	public int dialogId;
	public string npcKey;
	public bool IsDoneStep;
	public StepInfo stepInfo;

    public void Step01()
    {
        if (IsDoneStep)
        {
            if (stepInfo != null)
            {
                GameData load = DataManager.I.currData;
                NPCLoadData npcd = load.GetTaskNPCLoadData(stepInfo.npcKey);
                npcd.areaType = stepInfo.area;
                npcd.loadState = stepInfo.loadState;
                npcd.battleState = stepInfo.state;
                npcd.missionId = stepInfo.missionId;
            }
        }
    }


}

/// <summary>
/// Serializable description of where a task NPC appears and which mission it carries.
/// </summary>
[System.Serializable]
public class StepInfo
{
    public string npcKey;
    public GameAreaType area;
    public LoadState loadState;
    public NPCBattleState state;
    public int missionId;
}
