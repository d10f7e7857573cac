using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Switches between the map and the battle stage: hides the map, its controls and info panel, opens the stage
/// and the battle HUD, and calls back on the next frame (and the reverse on exit).
/// </summary>
public class FightManager : MonoSingleton<FightManager>
{
    public void EnterFighting(FightSceneType scene, int leftSize, int rightSize, Action loaded)
    {
        if (MapCameraControl.Instance != null)
        {
            MapCameraControl.Instance.ShowMap(false);
        }
        // counted, so controls a talk before the battle hid stay hidden until that talk gives them back
        GameUIControl.Instance.NotAllowControl();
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
        GameUIControl.Instance.AllowControl();
        if (Panel_Information.Instance != null)
        {
            Panel_Information.Instance.Open_RootAll();
        }
        LogicHelper.WaitFor(done);
    }
}
