using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The wind-city lift (view Panel_WindCity): one button per floor; a floor button sets
/// GameData.currentFloor_windCity to that floor (index + 1) and closes; the close button keeps the
/// floor. Closing calls the Show callback and deletes the panel.
/// </summary>
public class Panel_WindCityPlay : MonoBehaviour
{
    public List<GameObject> floorBtns = new List<GameObject>();
    public GameObject btnClose;

    private Action onClose;

    void Start()
    {
        for (int i = 0; i < floorBtns.Count; i++)
        {
            int floor = i + 1;
            UIEventListener.Get(floorBtns[i]).onClick = (go) =>
            {
                DataManager.I.currData.currentFloor_windCity = floor;
                Close();
            };
        }
        UIEventListener.Get(btnClose).onClick = (go) => Close();
    }

    public void Show(Action onClose)
    {
        this.onClose = onClose;
        gameObject.SetActive(true);
    }

    private void Close()
    {
        Action fl = onClose;
        onClose = null;
        GameUIControl.Instance.DeletePanel(gameObject);
        if (fl != null)
            fl();
    }
}
