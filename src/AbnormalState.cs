/// <summary>
/// A creature's status condition. 0 is no state (None and Normal are the same value); 1..7 follow the
/// message keys k5052..k5058 and the icon names ("state" + n); 8 is taken by the fainted icon, so All
/// (the "cure all" target of items) is kept apart at 100.
/// </summary>
public enum AbnormalState
{
    None = 0,
    Normal = 0,
    Poisoning = 1,
    Burn = 2,
    Palsy = 3,
    Sleep = 4,
    Frozen = 5,
    Chaos = 6,
    Afraid = 7,
    All = 100,
}
