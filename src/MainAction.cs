/// <summary>
/// Kind of a battle action. Actions are run highest number first (SortBattleAction): a creature entering,
/// then escape, switch, item, capture, skills, and passing last.
/// </summary>
public enum MainAction
{
    Pass = 0,
    Skill = 1,
    Capture = 2,
    Item = 3,
    Switch = 4,
    Escape = 5,
    Enter = 6,
}
