/*
 * Creates and removes paired SyncObject/ShowObject prefabs on every peer, keeping one list pair
 * per objPreArr entry and using that entry's index as cType. A create request goes to the host,
 * which allocates a NetworkViewID and broadcasts SyncCreateObject so that all peers instantiate
 * with the same view id. The owner is either the requester or the host, chosen by ctrlType. On
 * ConnectManager's player events it replays existing objects to a newcomer and removes a leaving
 * player's objects on all peers.
 */
using UnityEngine;
using System.Collections.Generic;

public class SyncManager : MonoBehaviour
{
    public static SyncManager Instance { get; private set; }
    /// <summary>
    /// Prefab pairs set in the inspector; the array index is the cType used by every method.
    /// </summary>
    public ObjPreNode[] objPreArr;

    /// <summary>
    /// Built in Start in the same order as objPreArr, so syncDataList[cType] matches
    /// objPreArr[cType].
    /// </summary>
    List<SyncDataNode> syncDataList;
    GameObject allSyncObj;
    
    protected void Awake()
    {
        Instance = this;
        syncDataList = new List<SyncDataNode>();
    }

	protected void Start()
    {
        EventManager.AddEventListener((int)Message.ServerPlayerConnected, HandlePlayerConnected);
        EventManager.AddEventListener((int)Message.ServerPlayerDisconnected, HandlePlayerDisconnected);

        // Root for the itemized group parents, kept across scene loads.
        allSyncObj = new GameObject("AllSyncObject");
        DontDestroyOnLoad(allSyncObj);

        if (objPreArr == null)
            return;

        foreach (ObjPreNode node in objPreArr)
        {
            syncDataList.Add(new SyncDataNode(node, allSyncObj.transform));
        }
    }

    void OnDestroy()
    {
        Instance = null;
    }

    /// <summary>
    /// An out-of-range cType is ignored. identifer is a caller-chosen key that SyncDestroy later
    /// matches.
    /// </summary>
    public void SyncCreate(int cType, int identifer, Vector3 position)
    {
        if (cType >= 0 && cType < syncDataList.Count)
        {
            if (Network.isServer)
            {
                DistributeViewID(cType, identifer, position, Network.player);
            }
            else
            {
                networkView.RPC("DistributeViewID", RPCMode.Server, cType, identifer, position, Network.player);
            }
        }
    }

    /// <summary>
    /// Acts on this peer only, with no RPC. It removes every object of the type with that
    /// identifier, and iterates over a copy because HandleRemoveObj edits the list.
    /// </summary>
    public void SyncDestroy(int cType, int identifer)
    {
        if (cType >= 0 && cType < syncDataList.Count)
        {
            SyncDataNode node = syncDataList[cType];
            foreach (SyncObject so in node.syncObjList.ToArray())
            {
                if (so.identifer == identifer)
                {
                    HandleRemoveObj(node, so);
                }
            }
        }
    }

    #region RPC

    [RPC]
    void DistributeViewID(int cType, int identifer, Vector3 position, NetworkPlayer owner)
    {
        // Only the host allocates view ids, so every object gets an id from one source.
        if (Network.isServer && cType >= 0 && cType < syncDataList.Count)
        {
            NetworkViewID id = Network.AllocateViewID();
            SyncDataNode node = syncDataList[cType];
            // CtrlByServer makes the host the owner whatever peer asked.
            if (node.preNode.ctrlType == SyncCtrlType.CtrlByServer)
            {
                networkView.RPC("SyncCreateObject", RPCMode.All, cType, identifer, position, Network.player, id);
            }
            else
            {
                networkView.RPC("SyncCreateObject", RPCMode.All, cType, identifer, position, owner, id);
            }
        }
    }

    [RPC]
    void SyncCreateObject(int cType, int identifer, Vector3 position, NetworkPlayer owner, NetworkViewID viewID)
    {
        if (cType < 0 || cType >= syncDataList.Count)
            return;

        SyncDataNode node = syncDataList[cType];

        Transform obj = Instantiate(node.preNode.syncObject) as Transform;
        SyncObject so = obj.GetComponent<SyncObject>();
        // Giving the new view the host-allocated id ties the copies on all peers together.
        so.networkView.viewID = viewID;
        node.syncObjList.Add(so);

        obj = Instantiate(node.preNode.showObject) as Transform;
        ShowObject sObj = obj.GetComponent<ShowObject>();
        node.showObjList.Add(sObj);

        // Itemized types are grouped under their shared parent instead of the scene root.
        if (node.preNode.isItemize)
        {
            so.transform.parent = node.objParent;
            sObj.transform.parent = node.objParent;
        }

        so.Init(owner, sObj, node.preNode.autoDelete, identifer);
        sObj.Init(so);

        EventManager.TriggerEvent((int)Message.ShowObjectCreated, this, sObj);
    }

    #endregion

    #region Event

    /// <summary>
    /// Sends each existing object to the newcomer alone, using the list index as cType and the
    /// ShowObject's current position rather than its spawn position.
    /// </summary>
    void HandlePlayerConnected(object sender, InfoEventArgs info)
    {
        NetworkPlayer player = (NetworkPlayer)info.datas[0];

        int len = syncDataList.Count;
        for (int i = 0; i < len; ++i)
        {
            SyncDataNode node = syncDataList[i];

            foreach (SyncObject so in node.syncObjList)
            {
                ShowObject sObj = so.showObject;
                networkView.RPC("SyncCreateObject", player, i, so.identifer, sObj.transform.position, so.owner, so.networkView.viewID);
            }
        }
    }

    void HandlePlayerDisconnected(object sender, InfoEventArgs info)
    {
        NetworkPlayer player = (NetworkPlayer)info.datas[0];
        // Broadcast so every peer, the host included, drops the leaving player's objects.
        networkView.RPC("SyncDestroyObjectByPID", RPCMode.All, player);
    }

    [RPC]
    void SyncDestroyObjectByPID(NetworkPlayer player)
    {
        foreach (SyncDataNode node in syncDataList)
        {
            foreach (SyncObject so in node.syncObjList.ToArray())
            {
                if (so.owner == player)
                {
                    HandleRemoveObj(node, so);
                }
            }
        }
    }

    /// <summary>
    /// Both list entries are always removed. With autoDelete both GameObjects are destroyed;
    /// otherwise they stay and the SyncObject's HandleDestroy decides what happens.
    /// </summary>
    void HandleRemoveObj(SyncDataNode dn, SyncObject so)
    {
        dn.syncObjList.Remove(so);
        dn.showObjList.Remove(so.showObject);

        if (so.autoDelete)
        {
            Destroy(so.showObject.gameObject);
            Destroy(so.gameObject);
        }
        else
        {
            so.HandleDestroy();
        }
    }

    #endregion
}

/// <summary>
/// Per-prefab state: the live objects of one cType and, for itemized types, their group parent.
/// </summary>
public class SyncDataNode
{
    public List<SyncObject> syncObjList { get; private set; }
    public List<ShowObject> showObjList { get; private set; }
    public ObjPreNode preNode { get; private set; }
    public Transform objParent { get; private set; }

    public SyncDataNode(ObjPreNode node, Transform parent)
    {
        preNode = node;
        syncObjList = new List<SyncObject>();
        showObjList = new List<ShowObject>();

        if (node.isItemize)
        {
            // The group is named after the show prefab: a prefab named Tank gives AllTank.
            objParent = new GameObject("All" + preNode.showObject.name).transform;
            objParent.parent = parent;
        }
        else
        {
            objParent = null;
        }

        
    }
}

[System.Serializable]
public class ObjPreNode
{
    public Transform syncObject;
    public Transform showObject;
    public SyncCtrlType ctrlType;
    public bool autoDelete;
    public bool isItemize;          // 存儲為單一object
}

public class RecordNode
{
    public NetworkPlayer rcPlayer;
    public ShowObject showObj;
}
