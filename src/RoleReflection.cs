/*
 * Draws a reflected copy of a role's animations that follows the role's facing and play state.
 * Init clones the target's animation tree under this object, turns it over and hides every state
 * animator, then shows the one for the target's state and applies the target's direction and tile
 * position. SetDirection and ChangePlayState keep roleDir and playState in step with what is
 * visible: only the animator for the current playState is active, and each change replays the clip
 * for that state and facing and resets the vertical offset. A missing animator child is tolerated,
 * and its state then shows nothing.
 */
using UnityEngine;

public class RoleReflection : MonoBehaviour
{
    public RoleDir roleDir { get; private set; }

    public PlayState playState { get; private set; }

    /// <summary>
    /// Replaced in Init by a copy of the target's tree, so a value assigned in the inspector does
    /// not survive Init.
    /// </summary>
    public Transform allAnimation;

    /// <summary>
    /// One animator per play state, filled by Init from children named after the state; each may be
    /// null.
    /// </summary>
    public tk2dSpriteAnimator tkSAnimIdle;
    public tk2dSpriteAnimator tkSAnimWalk;
    public tk2dSpriteAnimator tkSAnimRun;
    public tk2dSpriteAnimator tkSAnimBicycleIdle;
    public tk2dSpriteAnimator tkSAnimBicycle;
    public tk2dSpriteAnimator tkSAnimFishing;
    public tk2dSpriteAnimator tkSAnimFishingFinish;
    public tk2dSpriteAnimator tkSAnimSwim;

    /// <summary>
    /// The mirrored role, read for its animation tree, state, facing and tile.
    /// </summary>
    private RoleBase mTarget;

    public void Init(RoleBase target)
    {
        mTarget = target;
        // Works on a copy of the target's tree, parented here and rotated by Euler(0, 180, 180).
        // The two 180° turns combine into one 180° turn about X, so the copy is drawn upside down.
        allAnimation = Instantiate(mTarget.allAnimation) as Transform;
        allAnimation.parent = transform;
        allAnimation.rotation = Quaternion.Euler(0, 180, 180);
        // This raised y lasts only until SetDirection below, which ends in SetReflectionOffset and
        // sets y to a fixed value for the state.
        Vector3 trPos = allAnimation.transform.localPosition;
        trPos.y += .15f;               // 翻转有偏差
        allAnimation.transform.localPosition = trPos;
        // Each state child is found by name and hidden, so none shows until SetAObjActive enables
        // the one for playState.
        tkSAnimIdle = GetAnimatorAndHide("idle");
        tkSAnimWalk = GetAnimatorAndHide("walk");
        tkSAnimRun = GetAnimatorAndHide("run");
        tkSAnimBicycleIdle = GetAnimatorAndHide("bicycle_idle");
        tkSAnimBicycle = GetAnimatorAndHide("bicycle");
        tkSAnimFishing = GetAnimatorAndHide("fishing");
        tkSAnimFishingFinish = GetAnimatorAndHide("fishing_finish");
        tkSAnimSwim = GetAnimatorAndHide("swim");
        // playState is copied from the target and its animator child is shown.
        playState = target.playState;
        SetAObjActive(true);
        // roleDir starts at RoleDir's default value. If the target already faces that way,
        // SetDirection changes nothing and starts no clip here.
        SetDirection(target.roleDir);
        SetPos();
    }

    /// <summary>
    /// Returns null when the child is missing; HandleAnimObjShow and ChangePlayAnimation both skip
    /// null animators.
    /// </summary>
    private tk2dSpriteAnimator GetAnimatorAndHide(string findName)
    {
        Transform subT = allAnimation.Find(findName);
        if (subT == null)
            return null;
        subT.gameObject.SetActive(false);
        return subT.GetComponent<tk2dSpriteAnimator>();
    }

    /// <summary>
    /// Places the reflection on the target's current tile through the event map; it does not follow
    /// the target by itself and must be called again after the target moves.
    /// </summary>
    public void SetPos()
    {
        transform.position = MapManager.Instance.currMap.eventMap.GetTilePosition(mTarget.tX, mTarget.tY, 1);
    }

    /// <summary>
    /// Only left rotates this object 180° about Y. Left and right both play the _right clips, so
    /// left is the mirrored right animation. A repeated direction does not replay the clip, but the
    /// offset is always reset.
    /// </summary>
    public void SetDirection(RoleDir dir)
    {
        switch (dir)
        {
            case RoleDir.up:
                if (roleDir != RoleDir.up)
                {
                    transform.rotation = Quaternion.identity;
                    roleDir = RoleDir.up;
                    ChangePlayAnimation();
                }
                break;
            case RoleDir.down:
                if (roleDir != RoleDir.down)
                {
                    transform.rotation = Quaternion.identity;
                    roleDir = RoleDir.down;
                    ChangePlayAnimation();
                }
                break;
            case RoleDir.left:
                if (roleDir != RoleDir.left)
                {
                    transform.rotation = Quaternion.Euler(new Vector3(0, 180, 0));
                    roleDir = RoleDir.left;
                    ChangePlayAnimation();
                }
                break;
            case RoleDir.right:
                if (roleDir != RoleDir.right)
                {
                    transform.rotation = Quaternion.identity;
                    roleDir = RoleDir.right;
                    ChangePlayAnimation();
                }
                break;
        }
        SetReflectionOffset();
    }

    /// <summary>
    /// 改变角色状态
    /// </summary>
    /// <param name="state"></param>
    public void ChangePlayState(PlayState state)
    {
        // The old state's animator is hidden before playState changes, because SetAObjActive picks
        // the object from playState; doing these steps in the other order would leave the old
        // animator showing.
        SetAObjActive(false);
        playState = state;
        SetAObjActive(true);
        ChangePlayAnimation();
        SetReflectionOffset();
    }

    /// <summary>
    /// Sets the vertical offset of the turned tree: 0.5 when swimming up or down, 0 when swimming
    /// left or right, and -1.05 in every other state. Only y changes; x and z keep their values.
    /// </summary>
    private void SetReflectionOffset()
    {
        Vector3 trPos = allAnimation.transform.localPosition;
        if (playState == PlayState.swim)
        {
            if (roleDir == RoleDir.up || roleDir == RoleDir.down)
            {
                trPos.y = .5f;
            }
            else
            {
                trPos.y = 0f;
            }
        }
        else
        {
            trPos.y = -1.05f;
        }
        allAnimation.transform.localPosition = trPos;
    }

    /// <summary>
    /// Shows or hides only the animator child for the current playState; any other state leaves
    /// every child untouched.
    /// </summary>
    private void SetAObjActive(bool bA)
    {
        switch (playState)
        {
            case PlayState.idle:
                HandleAnimObjShow(tkSAnimIdle, bA);
                break;
            case PlayState.walk:
                HandleAnimObjShow(tkSAnimWalk, bA);
                break;
            case PlayState.run:
                HandleAnimObjShow(tkSAnimRun, bA);
                break;
            case PlayState.bicycle_idle:
                HandleAnimObjShow(tkSAnimBicycleIdle, bA);
                break;
            case PlayState.bicycle:
                HandleAnimObjShow(tkSAnimBicycle, bA);
                break;
            case PlayState.fishing:
                HandleAnimObjShow(tkSAnimFishing, bA);
                break;
            case PlayState.fishing_finish:
                HandleAnimObjShow(tkSAnimFishingFinish, bA);
                break;
				
			case PlayState.swim:
                HandleAnimObjShow(tkSAnimSwim, bA);
                break;
        }
    }

    private void HandleAnimObjShow(tk2dSpriteAnimator tkSAnim, bool bShow)
    {
        if (tkSAnim != null)
        {
            tkSAnim.gameObject.SetActive(bShow);
        }
    }

    /// <summary>
    /// Plays the clip named after the state plus _forward for up, _back for down, or _right for
    /// left and right. For example, walk facing down plays walk_back. Nothing plays when that
    /// state's animator is missing.
    /// </summary>
    private void ChangePlayAnimation()
    {
        switch (playState)
        {
            case PlayState.idle:
                if (tkSAnimIdle != null)
                {
                    switch (roleDir)
                    {
                        case RoleDir.up:
                            tkSAnimIdle.Play("idle_forward");
                            break;
                        case RoleDir.down:
                            tkSAnimIdle.Play("idle_back");
                            break;
                        case RoleDir.left:
                            tkSAnimIdle.Play("idle_right");
                            break;
                        case RoleDir.right:
                            tkSAnimIdle.Play("idle_right");
                            break;
                    }
                }
                break;
            case PlayState.walk:
                if (tkSAnimWalk != null)
                {
                    switch (roleDir)
                    {
                        case RoleDir.up:
                            tkSAnimWalk.Play("walk_forward");
                            break;
                        case RoleDir.down:
                            tkSAnimWalk.Play("walk_back");
                            break;
                        case RoleDir.left:
                            tkSAnimWalk.Play("walk_right");
                            break;
                        case RoleDir.right:
                            tkSAnimWalk.Play("walk_right");
                            break;
                    }
                }
                break;
            case PlayState.run:
                if (tkSAnimRun != null)
                {
                    switch (roleDir)
                    {
                        case RoleDir.up:
                            tkSAnimRun.Play("run_forward");
                            break;
                        case RoleDir.down:
                            tkSAnimRun.Play("run_back");
                            break;
                        case RoleDir.left:
                            tkSAnimRun.Play("run_right");
                            break;
                        case RoleDir.right:
                            tkSAnimRun.Play("run_right");
                            break;
                    }
                }
                break;
            case PlayState.bicycle_idle:
                if (tkSAnimBicycleIdle != null)
                {
                    switch (roleDir)
                    {
                        case RoleDir.up:
                            tkSAnimBicycleIdle.Play("bicycle_idle_forward");
                            break;
                        case RoleDir.down:
                            tkSAnimBicycleIdle.Play("bicycle_idle_back");
                            break;
                        case RoleDir.left:
                            tkSAnimBicycleIdle.Play("bicycle_idle_right");
                            break;
                        case RoleDir.right:
                            tkSAnimBicycleIdle.Play("bicycle_idle_right");
                            break;
                    }
                }
                break;
            case PlayState.bicycle:
                if (tkSAnimBicycle != null)
                {
                    switch (roleDir)
                    {
                        case RoleDir.up:
                            tkSAnimBicycle.Play("bicycle_forward");
                            break;
                        case RoleDir.down:
                            tkSAnimBicycle.Play("bicycle_back");
                            break;
                        case RoleDir.left:
                            tkSAnimBicycle.Play("bicycle_right");
                            break;
                        case RoleDir.right:
                            tkSAnimBicycle.Play("bicycle_right");
                            break;
                    }
                }
                break;
            case PlayState.fishing:
                if (tkSAnimFishing != null)
                {
                    switch (roleDir)
                    {
                        case RoleDir.up:
                            tkSAnimFishing.Play("fishing_forward");
                            break;
                        case RoleDir.down:
                            tkSAnimFishing.Play("fishing_back");
                            break;
                        case RoleDir.left:
                            tkSAnimFishing.Play("fishing_right");
                            break;
                        case RoleDir.right:
                            tkSAnimFishing.Play("fishing_right");
                            break;
                    }
                }
                break;
            case PlayState.fishing_finish:
                if (tkSAnimFishingFinish != null)
                {
                    switch (roleDir)
                    {
                        case RoleDir.up:
                            tkSAnimFishingFinish.Play("fishing_finish_forward");
                            break;
                        case RoleDir.down:
                            tkSAnimFishingFinish.Play("fishing_finish_back");
                            break;
                        case RoleDir.left:
                            tkSAnimFishingFinish.Play("fishing_finish_right");
                            break;
                        case RoleDir.right:
                            tkSAnimFishingFinish.Play("fishing_finish_right");
                            break;
                    }
                }
                break;
			case PlayState.swim:
                if (tkSAnimSwim != null)
                {
                    switch (roleDir)
                    {
                        case RoleDir.up:
                            tkSAnimSwim.Play("swim_forward");
                            break;
                        case RoleDir.down:
                            tkSAnimSwim.Play("swim_back");
                            break;
                        case RoleDir.left:
                            tkSAnimSwim.Play("swim_right");
                            break;
                        case RoleDir.right:
                            tkSAnimSwim.Play("swim_right");
                            break;
                    }
                }
                break;
        }
    }
}
