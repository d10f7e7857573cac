using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Switches between the map and the battle stage: hides the map, its pad and info panel, opens the stage
/// and the battle HUD, and calls back on the next frame (and the reverse on exit).
/// </summary>
public class FightManager : MonoSingleton<FightManager>
{
    /// <summary>The map pad hidden for the battle (kept: a hidden panel is not found again).</summary>
    Panel_Control hiddenPad;

    public void EnterFighting(FightSceneType scene, int leftSize, int rightSize, Action loaded)
    {
        if (MapCameraControl.Instance != null)
        {
            MapCameraControl.Instance.ShowMap(false);
        }
        hiddenPad = Panel_Control.Instance;
        if (hiddenPad != null)
        {
            hiddenPad.ShowUI(false);
        }
        if (Panel_Information.Instance != null)
        {
            Panel_Information.Instance.Close_RootAll();
        }
        FightScenes.Instance.Open(scene, leftSize, rightSize);
        Panel_Fighting.Instance.Open();
        LogicHelper.WaitFor(loaded);
    }

    public void ExitFighting(Action done)
    {
        Panel_Fighting.Instance.Close();
        FightScenes.Instance.Close();
        if (MapCameraControl.Instance != null)
        {
            MapCameraControl.Instance.ShowMap(true);
        }
        if (hiddenPad != null)
        {
            hiddenPad.ShowUI(true);
        }
        hiddenPad = null;
        if (Panel_Information.Instance != null)
        {
            Panel_Information.Instance.Open_RootAll();
        }
        LogicHelper.WaitFor(done);
    }
}
