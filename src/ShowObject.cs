/*
 * Visible half of a synced object: Init links its SyncObject once and ignores later calls, and
 * isOwn stays false until that link exists.
 */
using UnityEngine;

public class ShowObject : MonoBehaviour
{
    bool bInit;

    public SyncObject syncObject { get; protected set; }
    public bool isOwn { get { return syncObject != null && syncObject.isOwn; } }

    public void Init(SyncObject syncObject)
    {
        if (!bInit)
        {
            bInit = true;

            this.syncObject = syncObject;
        }
    }
}
