/*
 * A save/load slot row. Awake routes its delete and load buttons to Panel_SaveOrLoad and passes
 * the row itself, so the panel can read index to tell which slot was clicked. UpdatePanel fills
 * the row; an empty or null time or place falls back to a fixed placeholder or a localized text,
 * and both backgrounds are set to fixed sprites.
 */
using UnityEngine;
using System.Xml.Serialization;

public class LoadSItem : MonoBehaviour
{
    [SerializeField]
    private UILabel lab_Time;
    [SerializeField]
    private UILabel lab_Place;
    [SerializeField]
    private GameObject btn_Delete;
    [SerializeField]
    private GameObject btn_Load;
    [SerializeField]
    private UILabel lab_Name;
    [SerializeField]
    private UISprite spBg1;
    [SerializeField]
    private UISprite spBg2;

    /// <summary>
    /// Set only by UpdatePanel; the panel reads it back from the row passed to its click handlers.
    /// </summary>
    public int index { get; private set; }

    void Awake()
    {
        UIEventListener.Get(btn_Delete).onClick = ClickBtnDelete;
        UIEventListener.Get(btn_Load).onClick = ClickBtnLoad;
    }

    void ClickBtnDelete(GameObject ui)
    {
        UISingleton<Panel_SaveOrLoad>.Instance.ClickBtnDeleteData(this);
    }

    void ClickBtnLoad(GameObject ui)
    {
        UISingleton<Panel_SaveOrLoad>.Instance.ClickBtnLoadData(this);
    }

    public void UpdatePanel(string time, string place, string name, int index)
    {
        lab_Time.text = string.IsNullOrEmpty(time) ? "0000:00:00" : time;
        lab_Place.text = string.IsNullOrEmpty(place) ? Localization.Get("k5188") : place;
        lab_Name.text = name;
        this.index = index;
        spBg1.spriteName = "save_ui_2";
        spBg2.spriteName = "save_ui_8";
    }
}
