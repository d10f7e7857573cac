/*
 * Cycles a loading screen's image and caption. Play partly shuffles the image names and the
 * caption text keys, then a coroutine checks every 0.1 seconds and, once 2.5 seconds have passed
 * since the last load, loads the next image into the UITexture and sets the next caption. The
 * texture group is unloaded inside each load callback, and Stop ends the coroutine and clears the
 * texture.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class LdPlayElvesImg : MonoBehaviour {
    /// <summary>
    /// True between Play and Stop; a load callback arriving after Stop blanks the texture instead
    /// of showing it.
    /// </summary>
    public bool bUse { get; private set; }

    public UILabel showText;
    public List<string> showImgNameArr;

    private List<string> loadingTexKey;
    private UITexture showImage;
    private float timeRecord;
    private int playCount;
    /// <summary>
    /// Resource group under which every image is loaded and then unloaded.
    /// </summary>
    private int groupId = 3001;

    void Awake()
    {
        showImage = GetComponent<UITexture>();
    }

    void Start()
    {
        // Fills loadingTexKey with the keys that are passed through Localization.Get for captions.
        ProjFileManager.Instance.fixedDataMar.GetLoadingTextData(ref loadingTexKey);
    }

    public void Play()
    {
        bUse = true;
        playCount = 0;
        StartCoroutine(PlayElvesImage());
    }

    public void Stop()
    {
        bUse = false;
        StopAllCoroutines();
        Clear();
    }

    public IEnumerator PlayElvesImage()
    {
        Derangement(showImgNameArr);
        Derangement(loadingTexKey);
        int len1 = showImgNameArr.Count;
        int len2 = loadingTexKey.Count;
        
        // Starting ten seconds in the past makes the first check pass at once, so the first image
        // loads without a 2.5 second wait.
        timeRecord = -10f;
        while (true)
        {
            if(Time.time - timeRecord > 2.5f)
            {
                timeRecord = Time.time;
                // playCount modulo each list length wraps the lists independently; with 4 images
                // and 6 captions, the fifth load uses image 0 and caption 4.
                ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(showImgNameArr[playCount % len1], groupId, (Texture tex) =>
                {
                    if (bUse)
                    {
                        if (tex != null)
                        {
                            showImage.mainTexture = tex;
                            showImage.MakePixelPerfect();
                        }
                        else
                        {
                            showImage.mainTexture = null;
                        }

                        showText.text = Localization.Get(loadingTexKey[playCount % len2]);
                    }
                    else
                    {
                        showImage.mainTexture = null;
                    }

                    if(ResourceMgr<Texture, TextureMgr>.Instance != null)
                    {
                        ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(groupId);
                    }
                });
                playCount++;
            }    
            yield return new WaitForSeconds(0.1f);
        }
    }
    
    /// <summary>
    /// Partial shuffle: moves half the count, rounded down, of randomly picked entries to the end.
    /// With 5 entries 2 are moved; with 0 or 1 nothing changes.
    /// </summary>
    private void Derangement(List<string> arr)
    {
        int len = arr.Count;
        int addCount = (int)(len * 0.5f);
        int rIndex;
        string str;
        for (int i = 0; i < addCount; i++)
        {
            rIndex = UnityEngine.Random.Range(0, len);
            str = arr[rIndex];
            arr.RemoveAt(rIndex);
            arr.Add(str);
        }
    }

    private void Clear()
    {
        showImage.mainTexture = null;
        if (ResourceMgr<Texture, TextureMgr>.Instance != null)
        {
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(groupId);
        }
    }
}
