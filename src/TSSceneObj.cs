/*
 * Drives one tower-scene object that shows either a chest sprite or a pendulum. UpdatePanel picks
 * the mode from a name and, for a pendulum, loads that texture under GroupId and fits the pendulum
 * to it. ClickBoxObj plays the chest-opening sequence while player input is blocked.
 */
using UnityEngine;

/// <summary>
/// 闯塔场景宝箱/移动钟摆
/// </summary>
public class TSSceneObj : MonoBehaviour
{
	public const int GroupId = 11122;

	[SerializeField]
	private tk2dSprite sp;    //	宝箱

	[SerializeField]
	private ScaleAdjustX sa;    //	钟摆

	private bool boxObj = false;
	
	/// <summary>
	/// 根据名字判断是宝箱贴图还是钟摆贴图
	/// </summary>
	public void UpdatePanel(string n)
	{
		// Only the exact name "box" selects the chest; any other name is treated as a pendulum
		// texture name.
		boxObj = (n == "box");
		this.sp.gameObject.SetActive(boxObj);
		this.sa.gameObject.SetActive(!boxObj);
		if (!boxObj)
		{
			ResourceMgr<Texture, TextureMgr>.Instance.LoadUncompressed(n, TSSceneObj.GroupId, (tex) =>
			{
				//	调整长宽比
				sa.UpdateTex(tex, transform.FindChild("box_shade"));
			});
		}
	}
	
	/// <summary>
	/// 打开宝箱
	/// </summary>
	/// <param name="callback">打开后给精灵</param>
	public void ClickBoxObj(System.Action callback)
	{
		GameUIControl.Instance.NotAllowControl();
		this.sp.SetSprite("Collect_open");
		ResourceMgr<AudioClip, AudioManager>.Instance.PlaySound(SoundType.OpenTreasure);
		MapManager.Instance.GetTreasureChestEF().Play(this.transform.position, ()=>
       {
           // Control comes back only when the effect finishes, before the caller's callback runs.
           GameUIControl.Instance.AllowControl();
		   if (callback != null)
           {
			   callback();
		   }
       });
    }
	
	
}
