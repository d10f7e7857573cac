/*
 * Picking a target from the backpack hands off to Panel_Backpack_SelectPanel.UseMachine; EndSelect
 * reports zero consumption itself and returns the tips text UseMachine gives back.
 */
using UnityEngine;

/// <summary>
/// 金点数机器
/// </summary>
public class GoldMachine : Item
{
    public float goldScale = 2;

    public override void ApplyUsingInPanel(int useAmount)
    {
        Panel_Backpack_SelectPanel.Instance.ShowSelectDaldedorPanel(EndSelect);
    }

    string EndSelect(DaldedorData pokeData, ICount icount)
    {
        icount.count = 0;
        bool success = false;
        string tips = Panel_Backpack_SelectPanel.Instance.UseMachine(this, ref success);
        return tips;
    }
}
