/*
 * Runs the world map panel: it shows clickable area and road nodes, marks the player's current
 * location, and lets the player fast-travel to a selected area. Start wires click handlers on
 * every node and hides nodes that fail the transfer manager's area check. OnEnable places the
 * player marker through SetPlayerPoint, which shares ChangeMsgShow with the click handlers.
 * ChangeMsgShow stores the selected node in currAreaNode and fills the labels from localization
 * keys built from the node's numeric GameObject name. GetAreas and GetRoads rebuild the node lists
 * and assign those numeric names, so they must run before any node is shown.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class Panel_Map : MonoBehaviour
{
    public static Panel_Map Instance
    {
        get;
        private set;
    }

	public Transform player;
    public UITexture playerImg;
    public Texture[] playerIcons;
	public GameObject closeBtn;
	public UILabel areaName;
	public UILabel areaDes;
	public Transform allArea;
	public Transform allRoad;

	public List<MapAreaNode> areas;
	public List<MapAreaNode> roads;
	public UISprite btnEnter;
    public UISprite lockIcon;
    public UILabel enterText;

	/// <summary>
	/// Node last shown by ChangeMsgShow; FlyToArea travels to it.
	/// </summary>
	private MapAreaNode currAreaNode;

    private TransferManager tranMar;
    private AudioManager audioMgr;

    void Awake()
    {
        Instance = this;
        tranMar = TransferManager.Instance;
        audioMgr = ResourceMgr<AudioClip,AudioManager>.Instance;
    }

    void OnDestroy()
    {
        Instance = null;
    }

    void Start() {
		UIEventListener.Get(closeBtn).onClick = delegate(GameObject go) {
            audioMgr.ClickPlay(SoundType.Click);
            GameUIControl.Instance.DeletePanel(this.gameObject);
		};
		foreach (var areaNode in areas) {
			UIEventListener.Get(areaNode.gameObject).onClick = GameAreaClick;
		}
		foreach (var roadNode in roads) {
			UIEventListener.Get(roadNode.gameObject).onClick = GameRoadClick;
		}
        UIEventListener.Get(btnEnter.gameObject).onClick = HandleBtnEnter;


        HideLockMap(areas);
        HideLockMap(roads);
	}

    /// <summary>
    /// 根据传送逻辑隐藏未开放的地图不显示
    /// </summary>
    private void HideLockMap(List<MapAreaNode> areaList)
    {
        for (int i = 0; i < areaList.Count; i++)
        {
            var areaNode = areaList[i];
            // A node is hidden when the transfer manager rejects its map/game area pair or its
            // game area is Undefined.
            bool unLock = !tranMar.CheckAreaAction(areaNode.mapArea,areaNode.gameArea) || areaNode.gameArea == GameAreaType.Undefined;
            if (unLock)
            {
                areaNode.gameObject.SetActive(false);
            }
                
        }
    }

    private void OnEnable()
    {
        // playerIcons needs at least two entries: index 0 for Boy, index 1 for any other type.
        if (DataManager.I.currData.mType == PlayerType.Boy)
        {
            playerImg.mainTexture = playerIcons[0];
        }
        else
        {
            playerImg.mainTexture = playerIcons[1];
        }
        // Moves the marker and selects the current area's node, so the labels and enter button
        // match it on every opening.
        SetPlayerPoint(tranMar.currGameArea);
        StopAllCoroutines();
    }

    /// <summary>
	/// 飞行按钮点击事件
	/// </summary>
	/// <param name="go">Go.</param>
	private void HandleBtnEnter(GameObject go) {
        audioMgr.ClickPlay(SoundType.Click);
        var confirmBox = UIConfirmationBox.Instance;
        // The checks run in order: lock icon, fly permission, time-space state, then whether the
        // player holds item 3049. Only the last passing case offers the confirm that calls
        // FlyToArea. Every other case shows a message and does nothing more.
        if (lockIcon.gameObject.activeSelf)
        {
            confirmBox.Show(Localization.Get("k111004"), () => { });
        }
        else if (tranMar.IsAllowFly())
        {
            if (MonoSingleton<TimeSpaceMgr>.Instance.IsInTS())
            {
                confirmBox.Show(Localization.Get("k5028"), null);
            }
            else
            {
                if (DataManager.I.currData.HasItem(3049))
                {
                    confirmBox.Show(string.Format(Localization.Get("k111006"), tranMar.GetGameAreaName(currAreaNode.gameArea)), () =>
                    {
                        ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.SpecialFlight);
                        FlyToArea();
                    }, () => { });
                }
                else
                {
                    confirmBox.Show(Localization.Get("k111018"), () => { }); 
                }
            }
        }
        else
        {
            confirmBox.Show(Localization.Get("k111005"), () => { });
        }
	}

    private void FlyToArea()
    {
        // Returns silently if nothing is selected or the area has no fast-travel point.
        if (currAreaNode == null)
        {
            return;
        }

        var ftp = tranMar.GetFastTravelPoint(currAreaNode.mapArea, currAreaNode.gameArea);
        if (ftp == null)
        {
            return;
        }

        // The panel is hidden before the fly animation. It is deleted only after FastTravel
        // reports completion.
        gameObject.SetActive(false);
        GameUIControl.Instance.PlayMutAnim(MutAnimType.Fly, () =>
        {
            //处理角色飞行过程
            MapManager.Instance.FastTravel(ftp, () =>
            {
                GameUIControl.Instance.DeletePanel(this.gameObject);
            });
        });
    }

    private void ChangeEnterBtnShow(bool bShow,bool bLock)
    {
        // The lock icon and the enter text switch opposite to each other inside the enter button,
        // which is shown only when the node's showEnter is set.
        btnEnter.gameObject.SetActive(bShow);
        lockIcon.gameObject.SetActive(bLock);
        enterText.gameObject.SetActive(!bLock);
    }

	private void GameAreaClick(GameObject go) {
        audioMgr.ClickPlay(SoundType.Click);
        ChangeMsgShow (go.GetComponent<MapAreaNode> (), true);
	}

	private void GameRoadClick(GameObject go) {
        audioMgr.ClickPlay(SoundType.Click);
        ChangeMsgShow (go.GetComponent<MapAreaNode> (), false);
	}

	private void ChangeMsgShow (MapAreaNode node ,bool isArea)
	{
		currAreaNode = node;

        bool unLock;
        if (isArea)
        {
            // For roads this is always true, so the lock icon shows and HandleBtnEnter refuses to
            // fly from a road.
            unLock = !tranMar.CheckAreaAction(node.mapArea, node.gameArea) || node.gameArea == GameAreaType.Undefined;
        }
        else
        {
            unLock = true;
        }


        ChangeEnterBtnShow(node.showEnter,unLock);
        // The node name must parse as an integer, or Convert.ToInt32 throws. With kId 3, an area
        // shows key k100004 and description k102004, and a road shows k101004 and k103004. A node
        // not marked complete shows k112001 instead.
        int kId = Convert.ToInt32(node.name);
        if (isArea) 
		{
			areaName.text = Localization.Get ("k" +(100001+kId));
			if (node.complete) 
			{
				areaDes.text =  Localization.Get ("k" +(102001+kId));
			} 
			else
			{
				areaDes.text = Localization.Get ("k112001");
			}
		} 
		else
		{
			areaName.text = Localization.Get ("k" + (101001 + kId));
			if (node.complete) 
			{
				areaDes.text = Localization.Get ("k"+ (103001 + kId));
			} 
			else
			{
				areaDes.text = Localization.Get ("k112001");
			}
		}
	}

	//初始化区域节点数据
	public List<MapAreaNodeData> GetAreas()
	{
		var defined = new List<MapAreaNodeData> ();

		// Replaces the areas list. Each child is renamed to its position, so child 0 becomes "0"
		// and ndata.kID is 0.
		areas = new List<MapAreaNode> ();
		var count = allArea.childCount;
		int index = 0;
		for (int i = 0; i < count; i++) 
		{
			var node = allArea.GetChild (i).GetComponent<MapAreaNode>();
            areas.Add(node);
            node.name = index.ToString();
            MapAreaNodeData ndata = new MapAreaNodeData();
			ndata.gameAreasList = node.gameAreasList;
			ndata.kID = index;
			defined.Add (ndata);
			index++;
		}

		return defined;
	}

	//初始化路线节点数据
	public List<MapAreaNodeData> GetRoads()
	{
		var defined = new List<MapAreaNodeData> ();

		roads = new List<MapAreaNode> ();
		var count = allRoad.childCount;
        for (int i = 0; i < count; i++)
        {
            var node = allRoad.GetChild(i).GetComponent<MapAreaNode>();
            roads.Add(node);
            // The road id comes from the first child's label text, and that label object is
            // renamed to the same text. For label "105", kId is 105 and both the node name and
            // ndata.kID become "4"/4.
            var text = node.transform.GetChild(0).GetComponent<UILabel>();
            text.gameObject.name = text.text;
            int kId = Convert.ToInt32(text.text);
            node.name = (kId - 101).ToString();
            MapAreaNodeData ndata = new MapAreaNodeData();
            ndata.gameAreasList = node.gameAreasList;
            ndata.kID = kId-101;
            defined.Add(ndata);
        }

		return defined;
	}

    /// <summary>
    /// 设置玩家的位置
    /// </summary>
    /// <param name="area"></param>
    public void SetPlayerPoint(GameAreaType area)
    {
        bool mapArea = true;
        int id = 0;
        // The transfer manager fills both values: whether the area is a map area or a road, and
        // its index in that list.
        tranMar.GetAreaTypeAndID(area, ref mapArea, ref id);

        MapAreaNode node = null;
        // id must be within the chosen list's range, or indexing throws. The null check only
        // covers a null entry in the list.
        if (mapArea)
        {
            node = areas[id];
        }
        else
        {
            node = roads[id];
        }
        if (node != null)
        {
            player.position = node.transform.position;
            ChangeMsgShow(node, mapArea);
        }
    }
}
