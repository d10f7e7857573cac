using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One creature on the battle stage: its picture, name, level, HP bar and status icons.
/// Animations have no art here: each runs over a few frames and then calls back.
/// </summary>
public class FightElvesControl : MonoBehaviour
{
    /// <summary>Frames an attack, run-away, mask or enter/leave animation takes.</summary>
    public const int AnimFrames = 6;

    [SerializeField] UITexture image;
    [SerializeField] UILabel labName;
    [SerializeField] UILabel labLevel;
    [SerializeField] UILabel labHp;
    [SerializeField] UISprite hpBar;
    [SerializeField] UISprite statusIcon;
    [SerializeField] UILabel labIcons;

    public int sceneIndex { get; set; }
    public bool left { get; private set; }

    /// <summary>Place on the stage; the stage sets it when the control is added.</summary>
    public Vector3 homePosition { get; set; }

    public Vector3 GetElvesPos()
    {
        return transform.position;
    }

    public Vector3 GetElvesBottomPos()
    {
        return transform.position + new Vector3(0f, -1f, 0f);
    }

    public Vector3 GetElvesTopPos()
    {
        return transform.position + new Vector3(0f, 1f, 0f);
    }

    /// <summary>The HP bar widget (the tutorial points at it).</summary>
    public UISprite GetHpBarWidget()
    {
        return hpBar;
    }

    /// <summary>Brings the control on stage with a creature and plays its entry.</summary>
    public void Use(Texture tex, UIPkmNotInBag info, bool left, Action entered)
    {
        this.left = left;
        gameObject.SetActive(true);
        transform.localPosition = homePosition;
        image.mainTexture = tex;
        ShowInfo(info);
        RefreshIcons(string.Empty, new List<string>());
        StartCoroutine(Run(AnimFrames, entered));
    }

    /// <summary>Plays the leaving animation, hides the control, then calls back.</summary>
    public void Nonuse(Action done)
    {
        StartCoroutine(Run(AnimFrames, () =>
        {
            gameObject.SetActive(false);
            if (done != null)
            {
                done();
            }
        }));
    }

    /// <summary>Shows new HP/level values; the bar moves over a few frames.</summary>
    public void Refresh(UIPkmNotInBag info, Action done)
    {
        if (!gameObject.activeSelf)
        {
            ShowInfo(info);
            if (done != null)
            {
                done();
            }
            return;
        }
        StartCoroutine(RefreshBar(info, done));
    }

    IEnumerator RefreshBar(UIPkmNotInBag info, Action done)
    {
        float from = hpBar.fillAmount;
        float to = info.maxHp > 0 ? 1f * info.hp / info.maxHp : 0f;
        for (int i = 1; i <= AnimFrames; i++)
        {
            hpBar.fillAmount = Mathf.Lerp(from, to, 1f * i / AnimFrames);
            yield return null;
        }
        ShowInfo(info);
        if (done != null)
        {
            done();
        }
    }

    void ShowInfo(UIPkmNotInBag info)
    {
        labName.text = info.pkmName;
        labLevel.text = string.Format(Localization.Get("k5258"), info.level);
        labHp.text = string.Format(Localization.Get("k5029"), info.hp, info.maxHp);
        hpBar.fillAmount = info.maxHp > 0 ? 1f * info.hp / info.maxHp : 0f;
    }

    /// <summary>Status icon plus the buff and rank icons under the HP bar.</summary>
    public void RefreshIcons(string statusIcon, List<string> icons)
    {
        this.statusIcon.spriteName = statusIcon;
        this.statusIcon.gameObject.SetActive(!string.IsNullOrEmpty(statusIcon));
        labIcons.text = string.Join(" ", icons.ToArray());
    }

    /// <summary>Steps toward the target (or forward) and back.</summary>
    public void PlayAtkAnim(FightElvesControl target, Action done = null)
    {
        Vector3 dir = target != null ? (target.transform.position - transform.position) : new Vector3(left ? 1f : -1f, 0f, 0f);
        StartCoroutine(Move(dir * 0.3f, done));
    }

    /// <summary>A wild creature trying to flee: it leaves the stage on success.</summary>
    public void PlayRunAway(bool success, Action done)
    {
        Vector3 dir = new Vector3(left ? -1f : 1f, 0f, 0f);
        StartCoroutine(Move(dir, () =>
        {
            if (success)
            {
                gameObject.SetActive(false);
            }
            if (done != null)
            {
                done();
            }
        }, !success));
    }

    IEnumerator Move(Vector3 offset, Action done, bool back = true)
    {
        Vector3 start = transform.localPosition;
        for (int i = 1; i <= AnimFrames; i++)
        {
            transform.localPosition = Vector3.Lerp(start, start + offset, 1f * i / AnimFrames);
            yield return null;
        }
        if (back)
        {
            transform.localPosition = start;
        }
        if (done != null)
        {
            done();
        }
    }

    /// <summary>Hit blink: toggles the picture times times within seconds.</summary>
    public void Flicker(int times, float seconds, Action done)
    {
        StartCoroutine(DoFlicker(times, seconds, done));
    }

    IEnumerator DoFlicker(int times, float seconds, Action done)
    {
        float step = times > 0 ? seconds / times : 0f;
        for (int i = 0; i < times; i++)
        {
            image.alpha = (i % 2 == 0) ? 0.3f : 1f;
            yield return new WaitForSeconds(step);
        }
        image.alpha = 1f;
        if (done != null)
        {
            done();
        }
    }

    /// <summary>Stat up/down mask sweep.</summary>
    public void PlayMask(MaskUVDir dir, SkillMaskType type, Action done)
    {
        StartCoroutine(Run(AnimFrames, done));
    }

    IEnumerator Run(int frames, Action done)
    {
        for (int i = 0; i < frames; i++)
        {
            yield return null;
        }
        if (done != null)
        {
            done();
        }
    }
}
