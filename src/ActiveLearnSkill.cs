using UnityEngine;

[System.Serializable]
public class ActiveLearnSkill
{
    /// <summary>
    /// Pairs a skill id with the levelNeed value it requires.
    /// </summary>
    public int levelNeed;
    public int skillId;
}
