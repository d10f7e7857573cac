/*
 * Network half of a synced object: SyncManager's Init fixes its owner, linked ShowObject,
 * autoDelete flag and caller identifier once. isOwn compares the owner with the local player, and
 * HandleDestroy is the hook SyncManager calls on removal when autoDelete is false.
 */
using UnityEngine;

[RequireComponent(typeof(NetworkView))]
public class SyncObject : MonoBehaviour
{
    bool bInit;

    public NetworkPlayer owner { get; protected set; }
    public ShowObject showObject { get; protected set;}
    public bool autoDelete { get; protected set; }
    public int identifer { get; private set; }       // 在客户端创建的时候传递的id

    public bool isOwn { get { return Network.player == owner; } }

    public void Init(NetworkPlayer owner, ShowObject showObject, bool autoDelete, int identifer)
    {
        if (!bInit)
        {
            bInit = true;

            this.owner = owner;
            this.showObject = showObject;
            this.autoDelete = autoDelete;
            this.identifer = identifer;
        }
    }

    public virtual void HandleDestroy() { }
}
