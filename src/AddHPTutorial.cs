/*
 * Drives the healing step of the tutorial together with UIAddHPTutorial. ClickOne opens a
 * confirmation box and points the tutorial at its accept button. Accepting loads the zhiliaoyiqi
 * object, restores HP and PP of the current data, and after one second removes the object and
 * shows a second box. Accepting that box ends the tutorial: isOpen is cleared, callback runs and
 * this object is destroyed.
 */
using UnityEngine;
using System.Collections;
using System;

public class AddHPTutorial : MonoSingleton<AddHPTutorial>
{
	[HideInInspector]
    public bool isOpen = false;

    [HideInInspector]
    public Action callback = null;

    public void ClickOne()
    {
        UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8296")
            , SureOpenZhiliaoyiqi
            , null);
        // This call comes after Show, because step 2 highlights the accept button of the box that
        // Show just opened.
        UISingleton<UIAddHPTutorial>.Instance.ShowTip(2);
    }

    void SureOpenZhiliaoyiqi()
    {
        UISingleton<UIAddHPTutorial>.Instance.HideAll();
        LoadResourceManager.Instance.LoadObject(GameUIType.zhiliaoyiqi + ".unity3d",
            GameUIType.zhiliaoyiqi.ToString(), (gu) =>
            {
              
                gu.transform.localPosition = Vector3.zero;
                gu.transform.localScale = Vector3.one;
                
                if (DataManager.I != null && DataManager.I.currData != null)
                    DataManager.I.currData.ResetAllHpAndPP();

                StartCoroutine(RemoveZhiliaoyiqi(gu));
            });

        GameData gameData = DataManager.I != null ? DataManager.I.currData : null;
        if (gameData == null)
            return;

        // This reset runs straight away and does not wait for the asset load to finish.
        gameData.ResetAllHpAndPP();

        
    }

    IEnumerator RemoveZhiliaoyiqi(GameObject obj)
    {
        UnifiedChange.ResetShader(obj.transform);
        ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.CenterBolld);
        yield return new WaitForSeconds(1);

     
        Destroy(obj);
        UISingleton<UIConfirmationBox>.Instance.Show(Localization.Get("k8012")
            , ClickSure);
        UISingleton<UIAddHPTutorial>.Instance.ShowTip(3);
    }

    void ClickSure()
    {
        isOpen = false;
        callback();
        Destroy(this.gameObject);
    }

    void OnDestroy()
    {
        callback = null;
        // Drops the singleton reference to this destroyed object.
        _instance = null;
    }
}
