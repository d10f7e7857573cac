/*
 * Plays a one-shot mission tip: Play shows either the pick-up or the finish object with its
 * matching sound, then destroys this whole GameObject two seconds later through
 * LogicHelper.WaitFor.
 */
using UnityEngine;

public class UIMissionTipAnim : MonoBehaviour
{
    [SerializeField]
    GameObject pickup;

    [SerializeField]
    GameObject finish;

    [SerializeField]
    GameObject shade;

    public void Play(bool isPickUp)
    {
        if (isPickUp)
        {
            this.pickup.SetActive(true);
            ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.TaskStart);
        }
        else
        {
            this.finish.SetActive(true);

            ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.TaskEnd);
        }

        LogicHelper.WaitFor(delegate() { Destroy(gameObject); }, 2f);
    }
}
