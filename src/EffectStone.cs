/// <summary>
/// 进化石
/// </summary>
public class EffectStone : Item
{
    /// <summary>
    /// Each value names a stat and the flat amount ApplyModifyAbility adds to it; ALL15 and ALL30
    /// add 15 or 30 to all six stats at once.
    /// </summary>
    public enum TType
    {
        HP20,
        HP50,
        ATK20,
        ATK50,
        DEF20,
        DEF50,
        SATK20,
        SATK50,
        SDEF20,
        SDEF50,
        SPE20,
        SPE50,
        ALL15,
        ALL30,
    }

    public TType tType;

    /// <summary>
    /// Adds the bonus chosen by tType directly onto pa, changing the passed object. For example,
    /// SDEF50 raises pa.specificDefence by 50, and ALL30 raises health, attack, defence,
    /// specificAttack, specificDefence and speed by 30 each. A tType value outside the listed cases
    /// changes nothing.
    /// </summary>
    public void ApplyModifyAbility(DaldedorAbility pa)
    {
        switch (tType)
        {
            case TType.HP20:
                pa.health += 20;
                break;
            case TType.HP50:
                pa.health += 50;
                break;
            case TType.ATK20:
                pa.attack += 20;
                break;
            case TType.ATK50:
                pa.attack += 50;
                break;
            case TType.DEF20:
                pa.defence += 20;
                break;
            case TType.DEF50:
                pa.defence += 50;
                break;
            case TType.SATK20:
                pa.specificAttack += 20;
                break;
            case TType.SATK50:
                pa.specificAttack += 50;
                break;
            case TType.SDEF20:
                pa.specificDefence += 20;
                break;
            case TType.SDEF50:
                pa.specificDefence += 50;
                break;
            case TType.SPE20:
                pa.speed += 20;
                break;
            case TType.SPE50:
                pa.speed += 50;
                break;
            case TType.ALL15:
                pa.health += 15;
                pa.attack += 15;
                pa.defence += 15;
                pa.specificAttack += 15;
                pa.specificDefence += 15;
                pa.speed += 15;
                break;
            case TType.ALL30:
                pa.health += 30;
                pa.attack += 30;
                pa.defence += 30;
                pa.specificAttack += 30;
                pa.specificDefence += 30;
                pa.speed += 30;
                break;
        }
    }

    /// <summary>
    /// useAmount is ignored here; the selection panel gets the EndSelect callback, and the stone's
    /// effect goes through UseMachine.
    /// </summary>
    public override void ApplyUsingInPanel(int useAmount)
    {
        Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(EndSelect);
    }

    string EndSelect(DaldedorData pokeData, ICount icount)
    {
        // The callback itself reports no consumption; the outcome text comes from
        // Panel_Backpack_SelectPanel.UseMachine, which receives this stone.
        icount.count = 0;
        bool success = false;
        string tips = Panel_Backpack_SelectPanel.Instance.UseMachine(this, ref success);
        return tips;
    }
}
