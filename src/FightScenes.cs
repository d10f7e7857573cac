using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The battle stage: places one FightElvesControl per creature on the field (left side for the
/// player, right side for the foe) and plays the capture ball.
/// </summary>
public class FightScenes : MonoBehaviour
{
    public static FightScenes Instance { get; private set; }

    /// <summary>Battle camera (RiseText projects stage positions with it).</summary>
    public Camera mCamera;

    [SerializeField] GameObject stage;
    [SerializeField] Transform leftRoot;
    [SerializeField] Transform rightRoot;
    [SerializeField] FightElvesControl elvesPrefab;
    [SerializeField] GameObject ball;

    /// <summary>Distance between stage places.</summary>
    [SerializeField] float spacing = 2f;

    List<FightElvesControl> controls = new List<FightElvesControl>();

    void Awake()
    {
        Instance = this;
        ball.SetActive(false);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>Shows the stage for a battle; sizes are the number of places on each side.</summary>
    public void Open(FightSceneType type, int leftSize, int rightSize)
    {
        Clear();
        stage.SetActive(true);
    }

    /// <summary>Hides the stage and removes the creatures of the last battle.</summary>
    public void Close()
    {
        Clear();
        stage.SetActive(false);
    }

    void Clear()
    {
        for (int i = controls.Count - 1; i >= 0; i--)
        {
            if (controls[i] != null)
            {
                Destroy(controls[i].gameObject);
            }
        }
        controls.Clear();
    }

    public FightElvesControl AddElvesControl(Texture image, UIPkmNotInBag info, int sceneIndex, bool left, Action entered)
    {
        Transform parent = left ? leftRoot : rightRoot;
        GameObject go = (GameObject)Instantiate(elvesPrefab.gameObject);
        go.name = string.Format("{0}Elves{1}", left ? "Left" : "Right", sceneIndex);
        go.transform.parent = parent;
        go.transform.localScale = Vector3.one;
        FightElvesControl fc = go.GetComponent<FightElvesControl>();
        fc.sceneIndex = sceneIndex;
        fc.homePosition = new Vector3((left ? -1f : 1f) * (3f + spacing * Mathf.Max(sceneIndex, 0)), left ? -1f : 1f, 0f);
        controls.Add(fc);
        fc.Use(image, info, left, entered);
        return fc;
    }

    /// <summary>The active control at that place, or null.</summary>
    public FightElvesControl GetElvesControl(int sceneIndex, bool left)
    {
        for (int i = 0, size = controls.Count; i < size; i++)
        {
            var fc = controls[i];
            if (fc != null && fc.gameObject.activeSelf && fc.left == left && fc.sceneIndex == sceneIndex)
                return fc;
        }
        return null;
    }

    /// <summary>Throws a ball at the target; on success the creature vanishes into it.</summary>
    public void CatchElves(FightElvesControl target, bool success, Action done)
    {
        StartCoroutine(PlayCatch(target, success, done));
    }

    IEnumerator PlayCatch(FightElvesControl target, bool success, Action done)
    {
        ball.SetActive(true);
        ball.transform.position = target.GetElvesPos();
        // three shakes
        for (int i = 0; i < FightElvesControl.AnimFrames * 3; i++)
        {
            yield return null;
        }
        target.gameObject.SetActive(!success);
        ball.SetActive(false);
        if (done != null)
        {
            done();
        }
    }
}
