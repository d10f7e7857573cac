/*
 * Texture cache that, from Start on, reads bundles from ProjFileManager's pdPath or Paths.loadPath
 * and shows GameUIControl's load mask while each batch runs.
 */
using UnityEngine;

public class TextureMgr : ResourceMgr<Texture, TextureMgr>
{
	static System.Action evt_openMask, evt_closeMask;

	void Start()
	{
		SetUncompressedURL(ProjFileManager.Instance.pdPath+"/");
		SetCompressedURL(Paths.loadPath);
		onStart = delegate() {
			GameUIControl.Instance.ShowLoadMask(true);
		};
		onEnd = delegate() {
			GameUIControl.Instance.ShowLoadMask(false);
		};
	}
}
