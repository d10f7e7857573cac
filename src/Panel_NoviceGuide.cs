/*
 * Runs a new-game guide screen. Start preloads ten dialog lines from DialogMgr, spread over
 * consecutive dialog records, and then types them one at a time with the PlayLable coroutine. Each
 * click on the dialog box advances DialogStep. At steps 4 and 7 the panel switches to character
 * naming, and at step 9 to creature choice; the confirm handlers then switch back to dialog and
 * start typing again. At step 10 the player type and both names go to DataManager and the "Play"
 * scene loads. Much of the progress state is static, so Start resets most of it, though not
 * charaindex or stateindex.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;

public class Panel_NoviceGuide : MonoBehaviour
{
    public GameObject Dialog;
    public GameObject Choice;
    public GameObject Choice_Character;
    public GameObject Choice_Daldedor;
    public UISprite Finger_Gesture;
    public UILabel Dialog_Conten;
    public GameObject Dialog_Box;

    public UIInput Input_Name;
    public GameObject Rand_Name_btn;
    public GameObject Name_Confirm_btn;
    private RandomName randomname;

    public UILabel Daldedor_Name;
    public UILabel Daldedor_Des;
    public GameObject Daldedor_Confirm_btn;
    public UILabel Lab_Name;

    public List<UITexture> DynamicBG;
    public UISprite charaChoiceHalo;
    public GameObject ChoiceMask;
    public GameObject NoChoiceMask;
    public List<UISprite> MainCharaLightEF;

    public GameObject lab_nametips;

    public GameObject pkChoiceMask;
    public List<UITexture> choiceDaldedor;
    public List<UISprite> choicePokeBg;
    public GameObject prebtn;
    public GameObject nextbtn;
    public GameObject moveBtn;
    public List<UISprite> pkChoiceHalo;
    /// <summary>
    /// Start captures these from pkChoiceHalo[0], [1] and [2]. SetPokeState then puts the left,
    /// center and right state objects at these positions.
    /// </summary>
    static Vector2 pkNoChoicePos1;
    static Vector2 pkNoChoicePos2;
    static Vector2 pkChoicePos;
    public enum GuideState
    {
        Dialog,
        CharacterChoice,
        DaldedorChoice
    }
    /// <summary>
    /// DialogStep indexes DialogList, and DialogBoxClick acts on the values 4, 7, 9 and 10.
    /// ChoiceStep counts accepted name confirmations across both naming rounds: 1 is the main
    /// character and 2 is the side character.
    /// </summary>
    private static int DialogStep;
    private static int ChoiceStep;
    /// <summary>
    /// Filled with exactly ten lines by Start and indexed by DialogStep.
    /// </summary>
    private List<string> DialogList = new List<string>();
    /// <summary>
    /// Stays true while PlayLable is typing, so a click first completes the current line instead of
    /// advancing.
    /// </summary>
    private bool Tweening = false;
    /// <summary>
    /// Full text of the line being typed, so TryStopPlayLable can show it whole at once.
    /// </summary>
    private static string CacheText;

    public List<GameObject> Character;
    public GameObject MainCharacter;
    public GameObject SideCharacter;

    /// <summary>
    /// Static; Start resets it to 30001 before loading, then increments it.
    /// </summary>
    private static int dialogid = 30001;
    private DialogDataInDB diaindb;
    private DialogMgr diamgr;
    private DialogItem diaitem;
    /// <summary>
    /// Item index inside the current dialog record. It resets to 0 whenever dialogid advances.
    /// </summary>
    private static int dialogindex = 0;
    /// <summary>
    /// Index into Character of the chosen card. NameConfirmClick treats 0 as boy and 1 as girl.
    /// Being static, it keeps its value across panel instances.
    /// </summary>
    private static int charaindex;
    private static int preindex;
    private static int nowindex;
    /// <summary>
    /// Parsed from the name of the center object in the selected group's state list. It indexes
    /// poke1, poke2 and poke3.
    /// </summary>
    private static int stateindex;
    private static string MainCharacterName;
    private static string SideCharacterName;
    private DaldedorMgr pokeMgr;
    private AudioManager audioMgr;
    private GuideState guidestate;

    public List<GameObject> DaldedorGroup;
    public List<GameObject> DaldedorStateGroup;
    public List<GameObject> Poke1_State;
    public List<GameObject> Poke2_State;
    public List<GameObject> Poke3_State;
    /// <summary>
    /// Creature ids per selectable group, looked up through pokeMgr. Displayed info uses the id at
    /// stateindex, while CreatDaldedor always uses element 0.
    /// </summary>
    private List<int> poke1 = new List<int>() { 10001, 10002, 10003 };
    private List<int> poke2 = new List<int>() { 10007, 10008, 10009 };
    private List<int> poke3 = new List<int>() { 10004, 10005, 10006 };

    /// <summary>
    /// Scale factors indexed by the number in each state object's name: the side list applies to
    /// the left and right slots, and the center list to the middle slot.
    /// </summary>
    private List<float> pk1StateSideWidth = new List<float>() { 1f, 0.7f, 0.6f };
    private List<float> pk1StateCenterWidth = new List<float>() { 1.5f, 1.2f, 0.85f };
    private List<float> pk2StateSideWidth = new List<float>() { 0.8f, 0.7f, 0.7f };
    private List<float> pk2StateCenterWidth = new List<float>() { 1.4f, 1.1f, 0.9f };
    private List<float> pk3StateSideWidth = new List<float>() { 0.8f, 0.6f, 0.6f };
    private List<float> pk3StateCenterWidth = new List<float>() { 1.4f, 1f, 0.7f };

    /// <summary>
    /// Set from charaindex at the first name confirmation. At step 10 it chooses the PlayerType
    /// passed to InitConfig.
    /// </summary>
    bool isBoy = true;

    public List<UISprite> PokeLightEf;

    void Start()
    {
        audioMgr = ResourceMgr<AudioClip, AudioManager>.Instance;
        audioMgr.BGMAudioPlay(GameAreaType.WO_T1_H4_L2);
        pokeMgr = DaldedorMgr.Instance;
        diamgr = DialogMgr.Instance;
        System.DateTime nowTime = System.DateTime.Now;
        DataManager.I.currData.logBeginPlayGameTime = string.Format("{0}年{1}月{2}日", nowTime.Year, nowTime.Month, nowTime.Day);
        DataManager.I.currData.GetStrPlayTime();
        dialogid = 30001;
        dialogindex = 0;

        // dialogid advances before the read when i is 4, 5, 7 and 9. Trace: entries 0-3 come from
        // record 30001 items 0-3, entry 4 from 30002 item 0, entries 5-6 from 30003 items 0-1,
        // entries 7-8 from 30004 items 0-1, and entry 9 from 30005 item 0. The new-record entries
        // 4, 7 and 9 are the steps where DialogBoxClick changes state.
        for (int i = 0; i < 10; i++)
        {
            if (i == 4)
            {
                dialogid++;
                dialogindex = 0;
            }
            else if (i == 5)
            {
                dialogid++;
                dialogindex = 0;
            }
            else if (i == 7)
            {
                dialogid++;
                dialogindex = 0;
            }
            else if (i == 9)
            {
                dialogid++;
                dialogindex = 0;
            }
            diaindb = diamgr.GetDialogDataInDB(dialogid);
            diaitem = diaindb.GetDialogItem(dialogindex);
            DialogList.Add(diaitem.GetContent());
            dialogindex++;
        }

        pkNoChoicePos1 = new Vector2(pkChoiceHalo[0].transform.localPosition.x, pkChoiceHalo[0].transform.localPosition.y);
        pkChoicePos = new Vector2(pkChoiceHalo[1].transform.localPosition.x, pkChoiceHalo[1].transform.localPosition.y);
        pkNoChoicePos2 = new Vector2(pkChoiceHalo[2].transform.localPosition.x, pkChoiceHalo[2].transform.localPosition.y);


        randomname = GetComponent<RandomName>();
        DialogStep = 0;
        ChoiceStep = 0;
        nowindex = 0;
        preindex = 0;
        Lab_Name.text = Localization.Get("k5202");
        
        UIEventListener.Get(Dialog_Box).onClick = DialogBoxClick;
        UIEventListener.Get(Name_Confirm_btn).onClick = NameConfirmClick;
        UIEventListener.Get(Daldedor_Confirm_btn).onClick = DaldedorConfirmClick;
        UIEventListener.Get(Rand_Name_btn).onClick = RandNameClick;
        UIEventListener.Get(prebtn).onClick = (GameObject go) =>
        {
            audioMgr.ClickPlay(SoundType.Click);
            LeftChange();
        };
        UIEventListener.Get(nextbtn).onClick = (GameObject go) =>
        {
            audioMgr.ClickPlay(SoundType.Click);
            RightChange();
        };
        for (int i = 0; i < 3; i++)
        {
            UIEventListener.Get(Character[i]).onClick = CharacterChoiceClick;
            UIEventListener.Get(DaldedorGroup[i]).onClick = DaldedorChoiceClick;
        }
        // Places the selection mask on whichever card charaindex already points to.
        SetMaskPosition(charaindex);
        // The coroutine is started by name so the StopCoroutine("PlayLable") calls elsewhere can
        // cancel it. Unity only stops a coroutine by name if it was started by name.
        StartCoroutine("PlayLable", DialogList[DialogStep]);
        StartCoroutine(Gesture());
    }

    /// <summary>
    /// Consumes the click if a line is still typing. Flow: step 4 opens naming for the main
    /// character; NameConfirmClick returns to dialog; steps 5-6 are dialog; step 7 opens naming for
    /// the side character; step 8 is dialog; step 9 opens creature choice; DaldedorConfirmClick
    /// returns to dialog; step 10 saves and loads the scene.
    /// </summary>
    private void DialogBoxClick(GameObject go)
    {
        audioMgr.ClickPlay(SoundType.Click);
        if (TryStopPlayLable()) return;

        DialogStep++;
        if (DialogStep == 4)
        {
            guidestate = GuideState.CharacterChoice;
            ChangeGuideState();
            StartCoroutine(DynamicBGPlay());
            StartCoroutine(ChoiceRotate(charaChoiceHalo));
            StartCoroutine(MainCharaLightEffect(MainCharaLightEF));
            // Argument 1 matches what CharacterChoiceClick uses for the default card, index 0.
            Input_Name.value = randomname.GetRandomName(1);
        }
        else if (DialogStep == 7)
        {
            guidestate = GuideState.CharacterChoice;
            ChangeGuideState();
            Input_Name.value = randomname.GetRandomName(1);
        }
        else if (DialogStep == 9)
        {
            guidestate = GuideState.DaldedorChoice;
            ChangeGuideState();
            // The selection starts on group 0, because Start sets nowindex to 0.
            ChangePokeStateInfo(poke1[stateindex]);
            StartCoroutine(ChoiceRotate(pkChoiceHalo[1]));
            StartCoroutine(MainCharaLightEffect(PokeLightEf));
        }
        else if (DialogStep == 10)
        {
            if (isBoy)
            {
                DataManager.I.InitConfig(PlayerType.Boy, MainCharacterName, SideCharacterName);
            }
            else
            {
                DataManager.I.InitConfig(PlayerType.Girl, MainCharacterName, SideCharacterName);
            }
            LoadSceneManager.Instance.LoadSceneByName("Play");
        }
        // Steps 4, 7 and 9 also start typing, behind the hidden Dialog object. The confirm
        // handlers stop that and restart it.
        if (DialogStep < 10)
        {
            StartCoroutine("PlayLable", DialogList[DialogStep]);
        }
    }

    /// <summary>
    /// Reveals one visible character every 0.03 s by setting the label to a growing prefix of the
    /// string. Characters from '[' through ']' cost no wait, so a bracketed tag appears together
    /// with the next visible character. For "[ff0000]Hi", the first shown prefix is "[ff0000]H", at
    /// index 9. After the loop it waits one frame and then clears Tweening.
    /// </summary>
    IEnumerator PlayLable(string str)
    {
        Tweening = true;
        CacheText = str;
        Dialog_Conten.text = string.Empty;
        bool skip = false;
        for (int index = 1, len = CacheText.Length; index <= len; ++index)
        {
            char c = CacheText[index - 1];
            if (c == '[')
            {
                skip = true;
                continue;
            }
            else
                if (c == ']')
                {
                    skip = false;
                    continue;
                }

            if (skip)
                continue;

            yield return new WaitForSeconds(0.03f);
            Dialog_Conten.text = CacheText.Substring(0, index);
        }

        yield return 1;
        Tweening = false;
    }

    /// <summary>
    /// Returns true only if a line was mid-typing, after stopping the coroutine and showing the
    /// full line. The caller then does nothing else with the click.
    /// </summary>
    private bool TryStopPlayLable()
    {
        if (Tweening)
        {
            StopCoroutine("PlayLable");
            Dialog_Conten.text = CacheText;
            Tweening = false;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Rejects an empty name or one longer than six characters: it shows the tip and clears the
    /// input without advancing. On the first accept it stores the main name, derives isBoy,
    /// switches to the side character with the mask centered, and types record 30002 item 0, the
    /// same text as DialogList[4]. On the second accept it stores the side name and types
    /// DialogList[7].
    /// </summary>
    private void NameConfirmClick(GameObject go)
    {
        audioMgr.ClickPlay(SoundType.Click);
        if (Input_Name.value == string.Empty || Input_Name.value.Length > 6)
        {
            lab_nametips.SetActive(true);
            Input_Name.value = null;
            return;
        }
        lab_nametips.SetActive(false);
        ChoiceStep++;
        if (ChoiceStep == 1)
        {
            MainCharacterName = Input_Name.value;

            if (charaindex == 0)
            {
                isBoy = true;
            }
            else if (charaindex == 1)
            {
                isBoy = false;
            }
            // The type is written now. InitConfig at step 10 receives it again through isBoy.
            DataManager.I.currData.mType = isBoy ? PlayerType.Boy : PlayerType.Girl;
            Input_Name.value = null;
            Lab_Name.text = Localization.Get("k5203");
            MainCharacter.SetActive(false);
            SideCharacter.SetActive(true);
            SetMaskPosition(2);
            guidestate = GuideState.Dialog;
            ChangeGuideState();
            // Stops the line started behind the naming panel so two typers never write the label
            // at once.
            StopCoroutine("PlayLable");
            Dialog_Conten.text = string.Empty;
            StartCoroutine("PlayLable", DialogMgr.Instance.GetDialogDataInDB(30002).GetDialogItem(0).GetContent());

        }
        else if (ChoiceStep == 2 )
        {
            SideCharacterName = Input_Name.value;
            guidestate = GuideState.Dialog;
            ChangeGuideState();
            StopCoroutine("PlayLable");
            Dialog_Conten.text = string.Empty;
            StartCoroutine("PlayLable", DialogList[7]);
            
        }
    }

    /// <summary>
    /// Creates a creature from the selected group, returns to dialog and types DialogList[9]. The
    /// next dialog click, step 10, finishes the guide.
    /// </summary>
    private void DaldedorConfirmClick(GameObject go)
    {
        audioMgr.ClickPlay(SoundType.Click);
        CreatDaldedor(nowindex);
        guidestate = GuideState.Dialog;
        ChangeGuideState();
        StopCoroutine("PlayLable");
        Dialog_Conten.text = string.Empty;
        StartCoroutine("PlayLable", DialogList[9]);
    }

    /// <summary>
    /// The Dialog state only hides the Choice parent and leaves its two child panels as they were.
    /// </summary>
    private void ChangeGuideState()
    {
        switch (guidestate)
        {
            case GuideState.Dialog:
                Dialog.SetActive(true);
                Choice.SetActive(false);
                break;
            case GuideState.CharacterChoice:
                Dialog.SetActive(false);
                Choice.SetActive(true);
                Choice_Daldedor.SetActive(false);
                Choice_Character.SetActive(true);
                break;
            case GuideState.DaldedorChoice:
                Dialog.SetActive(false);
                Choice.SetActive(true);
                Choice_Character.SetActive(false);
                Choice_Daldedor.SetActive(true);
                break;
        }
    }

    /// <summary>
    /// Lowers the alpha by 0.05 every 0.03 s and wraps it back to 1 at or below zero, about 20
    /// steps per blink. It loops until the panel is destroyed.
    /// </summary>
    IEnumerator Gesture()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.03f);
            Finger_Gesture.alpha -= 0.05f;
            if (Finger_Gesture.alpha <= 0)
            {
                Finger_Gesture.alpha = 1f;
            }
        }
    }

    /// <summary>
    /// Index 1 asks for a name with argument 0, while indices 0 and 2 use argument 1.
    /// </summary>
    private void RandNameClick(GameObject go)
    {
        audioMgr.ClickPlay(SoundType.Click);
        if (charaindex == 0)
        {
            Input_Name.value = randomname.GetRandomName(1);
        }
        else if (charaindex == 1)
        {
            Input_Name.value = randomname.GetRandomName(0);
        }
        else if (charaindex == 2)
        {
            Input_Name.value = randomname.GetRandomName(1);
        }

    }

    /// <summary>
    /// IndexOf returns -1 for an object that is not in Character. Only indices 0 and 1 refresh the
    /// suggested name.
    /// </summary>
    private void CharacterChoiceClick(GameObject go)
    {
        charaindex = Character.IndexOf(go);
        SetMaskPosition(charaindex);
        if (charaindex == 0)
        {
            Input_Name.value = randomname.GetRandomName(1);
        }
        else if (charaindex == 1)
        {
            Input_Name.value = randomname.GetRandomName(0);
        }
    }

    /// <summary>
    /// Cases 0 and 1 tween both masks over 0.2 s, swapping them between x -270 and x 240. Case 2
    /// snaps ChoiceMask to the center and hides NoChoiceMask for the lone side character. Any other
    /// value does nothing.
    /// </summary>
    private void SetMaskPosition(int pos)
    {
        switch (pos)
        {
            case 0:
                TweenPosition.Begin(ChoiceMask, 0.2f, new Vector3(-270, 0, 0));
                TweenPosition.Begin(NoChoiceMask, 0.2f, new Vector3(240, 0, 0));
                break;
            case 1:
                TweenPosition.Begin(ChoiceMask, 0.2f, new Vector3(240, 0, 0));
                TweenPosition.Begin(NoChoiceMask, 0.2f, new Vector3(-270, 0, 0));
                break;
            case 2:
                ChoiceMask.transform.localPosition = Vector3.zero;
                NoChoiceMask.SetActive(false);
                break;
        }

    }

    /// <summary>
    /// Reselecting the current group does nothing. Otherwise the mask moves to y = 230 - nowindex *
    /// 155, that is 230, 75 or -80. The new thumbnail is brightened, its state group is shown and
    /// the previous one is greyed.
    /// </summary>
    private void DaldedorChoiceClick(GameObject go)
    {
        audioMgr.ClickPlay(SoundType.Click);
        nowindex = DaldedorGroup.IndexOf(go);
        if (preindex == nowindex) return;
        int posy = 230 - nowindex * 155;
        pkChoiceMask.transform.localPosition = new Vector3(-525, posy, 0);
        choiceDaldedor[nowindex].color = new Color(1, 1, 1, 1);
        choicePokeBg[nowindex].color = new Color(1, 1, 1, 1);
        ShowPokeState(nowindex);
        SetGrey(preindex);
        // Runs after ShowPokeState and overwrites the text it set, this time using the stateindex
        // read from the new group's center object.
        ShowPokeStateInfo();
        preindex = DaldedorGroup.IndexOf(go);
    }

    /// <summary>
    /// Element 1 of a state list is always the center slot. Convert.ToInt32 throws if that object's
    /// name is not an integer.
    /// </summary>
    private void ShowPokeStateInfo()
    {
        switch (nowindex)
        {
            case 0:
                stateindex = Convert.ToInt32(Poke1_State[1].name);
                ChangePokeStateInfo(poke1[stateindex]);
                break;
            case 1:
                stateindex = Convert.ToInt32(Poke2_State[1].name);
                ChangePokeStateInfo(poke2[stateindex]);
                break;
            case 2:
                stateindex = Convert.ToInt32(Poke3_State[1].name);
                ChangePokeStateInfo(poke3[stateindex]);
                break;
        }
    }

    /// <summary>
    /// Shows exactly one of the three state groups and sets the info text from the current
    /// stateindex.
    /// </summary>
    private void ShowPokeState(int state)
    {
        switch (state)
        {
            case 0:
                DaldedorStateGroup[0].SetActive(true);
                DaldedorStateGroup[1].SetActive(false);
                DaldedorStateGroup[2].SetActive(false);
                ChangePokeStateInfo(poke1[stateindex]);
                break;
            case 1:
                DaldedorStateGroup[0].SetActive(false);
                DaldedorStateGroup[1].SetActive(true);
                DaldedorStateGroup[2].SetActive(false);
                ChangePokeStateInfo(poke2[stateindex]);
                break;
            case 2:
                DaldedorStateGroup[0].SetActive(false);
                DaldedorStateGroup[1].SetActive(false);
                DaldedorStateGroup[2].SetActive(true);
                ChangePokeStateInfo(poke3[stateindex]);
                break;
        }
    }

    /// <summary>
    /// 改变显示宠物信息
    /// </summary>
    private void ChangePokeStateInfo(int id)
    {
        Daldedor_Name.text = pokeMgr.GetDaldedorDataInDB(id).GetName();
        Daldedor_Des.text = pokeMgr.GetDaldedorDataInDB(id).GetDesc();
    }

    /// <summary>
    /// 创建宠物
    /// </summary>
    private void CreatDaldedor(int index)
    {
        DaldedorData pk_data=new DaldedorData();
        DaldedorDataInDB pkdindb=new DaldedorDataInDB();
        if (index == 0)
        {
            pkdindb = pokeMgr.GetDaldedorDataInDB(poke1[0]);
        }
        else if (index == 1)
        {
            pkdindb = pokeMgr.GetDaldedorDataInDB(poke2[0]);
        }
        else if (index == 2)
        {
            pkdindb = pokeMgr.GetDaldedorDataInDB(poke3[0]);
        }
        // RandomDaldedor's argument is used as the level of the created creature.
        pk_data=pkdindb.RandomDaldedor(5);
        DataManager.I.currData.CaptureDaldedor(pk_data);
    }

    /// <summary>
    /// 置灰宠物缩略图
    /// </summary>
    private void SetGrey(int index)
    {
        choiceDaldedor[index].color = new Color(0.78f, 0.78f, 0.78f, 1);
        choicePokeBg[index].color = new Color(0.78f, 0.78f, 0.78f, 1);
    }

    /// <summary>
    /// 动态背景
    /// </summary>
    IEnumerator DynamicBGPlay()
    {
        int index = 0;

        while (true)
        {
            DynamicBG[index].alpha = 1;
            yield return new WaitForSeconds(1);
            DynamicBG[index].alpha = 0;
            index++;
            if (index > 2)
            {
                index = 0;
            }
            DynamicBG[index].alpha = 1;
        }
    }

    /// <summary>
    /// Turns 5 degrees about z every 0.1 s, about 50 degrees per second, until the panel is
    /// destroyed.
    /// </summary>
    IEnumerator ChoiceRotate(UISprite choicehalo)
    {
        while (true)
        {
            yield return new WaitForSeconds(0.1f);
            choicehalo.transform.Rotate(Vector3.forward * 5);
        }
    }

    /// <summary>
    /// Every 0.03 s, lowers each sprite's alpha by 0.03 and resets it to 1 once it reaches zero or
    /// below.
    /// </summary>
    IEnumerator MainCharaLightEffect(List<UISprite> lightef)
    {
        while (true)
        {
            yield return new WaitForSeconds(0.03f);
            for (int i = 0, len = lightef.Count; i < len; i++)
            {
                lightef[i].alpha -= 0.03f;
                if (lightef[i].alpha <= 0) lightef[i].alpha = 1;
            }
        }
    }

    /// <summary>
    /// Swaps the left and center entries so the former left object becomes center. Nothing moves
    /// until SetPokeState runs.
    /// </summary>
    private void ChangePosLeft(List<GameObject> pkstate)
    {
        GameObject cacheobj = pkstate[0];
        pkstate[0] = pkstate[1];
        pkstate[1] = cacheobj;
    }

    /// <summary>
    /// Swaps the right and center entries, the mirror of ChangePosLeft.
    /// </summary>
    private void ChangePosRight(List<GameObject> pkstate)
    {
        GameObject cacheobj = pkstate[2];
        pkstate[2] = pkstate[1];
        pkstate[1] = cacheobj;
    }

    /// <summary>
    /// Each object's name is an integer that picks its scale; slots use the cached halo positions.
    /// Example for group one with names "2", "0", "1": left scale 0.6, center 1.5, right 0.7.
    /// </summary>
    private void SetPokeState(List<GameObject> pokestate, List<float> sidestate, List<float> centerstate)
    {
        int leftindex = Convert.ToInt32(pokestate[0].name);
        int centerindex = Convert.ToInt32(pokestate[1].name);
        int rightindex = Convert.ToInt32(pokestate[2].name);

        pokestate[0].transform.localScale = new Vector3(sidestate[leftindex], sidestate[leftindex], 0);
        pokestate[1].transform.localScale = new Vector3(centerstate[centerindex], centerstate[centerindex], 0);
        pokestate[2].transform.localScale = new Vector3(sidestate[rightindex], sidestate[rightindex], 0);

        pokestate[0].transform.localPosition = new Vector3(pkNoChoicePos1.x,pkNoChoicePos1.y,0);
        pokestate[1].transform.localPosition = new Vector3(pkChoicePos.x,pkChoicePos.y,0);
        pokestate[2].transform.localPosition = new Vector3(pkNoChoicePos2.x,pkNoChoicePos2.y,0);
    }

    /// <summary>
    /// Rotates the selected group's states in one direction, then rescales them, repositions them
    /// and refreshes the info text.
    /// </summary>
    private void LeftChange()
    {
        switch (nowindex)
        {
            case 0:
                ChangePosLeft(Poke1_State);
                SetPokeState(Poke1_State, pk1StateSideWidth, pk1StateCenterWidth);
                ShowPokeStateInfo();
                break;
            case 1:
                ChangePosLeft(Poke2_State);
                SetPokeState(Poke2_State, pk2StateSideWidth, pk2StateCenterWidth);
                ShowPokeStateInfo();
                break;
            case 2:
                ChangePosLeft(Poke3_State);
                SetPokeState(Poke3_State, pk3StateSideWidth, pk3StateCenterWidth);
                ShowPokeStateInfo();
                break;
        }
    }

    /// <summary>
    /// Same as LeftChange, but swaps the right state into the center.
    /// </summary>
    private void RightChange()
    {
        switch (nowindex)
        {
            case 0:
                ChangePosRight(Poke1_State);
                SetPokeState(Poke1_State, pk1StateSideWidth, pk1StateCenterWidth);
                ShowPokeStateInfo();
                break;
            case 1:
                ChangePosRight(Poke2_State);
                SetPokeState(Poke2_State, pk2StateSideWidth, pk2StateCenterWidth);
                ShowPokeStateInfo();
                break;
            case 2:
                ChangePosRight(Poke3_State);
                SetPokeState(Poke3_State, pk3StateSideWidth, pk3StateCenterWidth);
                ShowPokeStateInfo();
                break;
        }
    }
}
