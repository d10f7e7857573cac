/// <summary>
/// Kind of a battle action. Actions are run highest number first (SortBattleAction): a creature entering,
/// then escape, switch, item, capture, skills, and passing last. Skill is 0: a skill action is built without setting it.
/// </summary>
public enum MainAction
{
    Pass = -1,
    Skill = 0,
    Capture = 2,
    Item = 3,
    Switch = 4,
    Escape = 5,
    Enter = 6,
}
