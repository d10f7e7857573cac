/// <summary>
/// Who a skill or item acts on.
/// </summary>
public enum AffectTarget
{
    Enemy,
    RandomEnemy,
    Enemies,
    Member,
    RandomMember,
    Members,
    Self,
    All,
}
