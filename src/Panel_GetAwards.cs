/*
 * Plays reward banners one at a time and shows a short timed tip. Show queues an entry and starts
 * the PlayQueue coroutine unless one is already running. The playing flag guards against a second
 * run. Each entry gets its own banner under root, with its icon loaded into the groupId texture
 * group, and the next entry waits interval seconds. Update counts the tip down on its own,
 * separately from the queue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reward banners: Show queues one (amount, icon, name); the queue plays one banner at a time as an AwardsItem under
/// root, each removing itself when its tween ends. ShowUITipsPanel shows a short tip.
/// </summary>
public class Panel_GetAwards : MonoBehaviour
{
    /// <summary>
    /// One texture group holds every banner icon, so OnDestroy releases them all with a single
    /// UnLoad call.
    /// </summary>
    public const int groupId = 2431;

    public static Panel_GetAwards Instance { get; private set; }

    public GameObject root;
    [SerializeField] private GameObject awardsItemPrefab;
    [SerializeField] private GameObject tipsPanel;
    [SerializeField] private UILabel lab_tips;
    [SerializeField] private float interval = 0.3f;
    [SerializeField] private float tipsTime = 2f;

    private Queue<ItemAwards> queue = new Queue<ItemAwards>();
    private bool playing;
    private float tipsLeft;

    void Awake()
    {
        Instance = this;
        tipsPanel.SetActive(false);
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
        if (ResourceMgr<Texture, TextureMgr>.Instance != null)
        {
            ResourceMgr<Texture, TextureMgr>.Instance.UnLoad(groupId);
        }
    }

    public void Show(int amount, string icon, string name)
    {
        queue.Enqueue(new ItemAwards() { amount = amount, icon = icon, itemName = name });
        ShowCoroutine();
    }

    /// <summary>Starts playing the queued banners unless they are already playing.</summary>
    public void ShowCoroutine()
    {
        if (!playing)
        {
            StartCoroutine(PlayQueue());
        }
    }

    public void ShowUITipsPanel(string text)
    {
        lab_tips.text = text;
        tipsPanel.SetActive(true);
        // Calling this while a tip is still up replaces the text and restarts the full tipsTime
        // countdown.
        tipsLeft = tipsTime;
    }

    void Update()
    {
        if (tipsLeft > 0)
        {
            tipsLeft -= Time.deltaTime;
            if (tipsLeft <= 0)
            {
                tipsPanel.SetActive(false);
            }
        }
    }

    private IEnumerator PlayQueue()
    {
        // The flag is set before the loop and cleared only once the queue is empty, so entries
        // queued during the waits are played by this same run.
        playing = true;
        while (queue.Count > 0)
        {
            ItemAwards ia = queue.Dequeue();
            AwardsItem item = NGUITools.AddChild(root, awardsItemPrefab).GetComponent<AwardsItem>();
            item.gameObject.SetActive(true);
            TextureMgr tm = ResourceMgr<Texture, TextureMgr>.Instance;
            if (tm != null && !string.IsNullOrEmpty(ia.icon))
            {
                // The banner is filled in and its tween started only in the load callback. An
                // entry with no icon, or with no texture manager, plays at once with a null
                // texture.
                tm.LoadUncompressed(ia.icon, groupId, tex => PlayItem(item, ia, tex));
            }
            else
            {
                PlayItem(item, ia, null);
            }
            yield return new WaitForSeconds(interval);
        }
        playing = false;
    }

    private static void PlayItem(AwardsItem item, ItemAwards ia, Texture tex)
    {
        // Unity's overloaded equality makes a destroyed banner compare equal to null, so a
        // callback that arrives after it is gone does nothing.
        if (item == null)
        {
            return;
        }
        item.SetInformation(ia.amount, tex, ia.itemName);
        item.isPlay = true;
        // Rewinding before PlayForward makes every banner's tween start from its beginning.
        item.tp.ResetToBeginning();
        item.tp.PlayForward();
    }
}
