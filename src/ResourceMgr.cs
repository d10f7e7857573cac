/*
 * Generic cache of type T assets loaded from AssetBundles, reached through a static Instance found
 * with FindObjectOfType on first access. Assets are stored by group ID and name. Each Load
 * overload starts a LoadResource coroutine, which reads bundles from a local file (uncompressed)
 * or through WWW (compressed), caches the asset and unloads the bundle. The loading flag makes
 * batches run one at a time, and onStart and onEnd wrap each batch.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// U is the concrete subclass itself, so Instance is typed directly; for example,
/// TextureMgr.Instance is a TextureMgr.
/// </summary>
public class ResourceMgr<T, U> : MonoBehaviour where T:Object where U:ResourceMgr<T, U>
{
	protected static U instance;
	public static U Instance
	{
		get
		{
			if (instance == null)
				instance = FindObjectOfType<U>();

			return instance;
		}
	}
	public System.Action onStart, onEnd;

	/// <summary>
	/// Group ID to (name to asset); the same name can be cached separately in different groups.
	/// </summary>
	private Dictionary<int, Dictionary<string,T>> resData = new Dictionary<int, Dictionary<string, T>>();

	private string uncompressedURL;
	public void SetUncompressedURL(string url)
	{
		uncompressedURL = url;
	}
	
	private string compressedURL;
	public void SetCompressedURL(string url)
	{
		compressedURL = url;
	}
	
	public bool Has(string resName, int resGroup)
	{
		if (resData.ContainsKey(resGroup))
			return resData[resGroup].ContainsKey (resName);
		return false;
	}

	/// <summary>
	/// Throws KeyNotFoundException when the group or name is absent; Get2 returns null instead.
	/// </summary>
	public T Get(string resName, int resGroup)
	{
		return resData[resGroup][resName];
	}

	public T Get2(string resName, int resGroup)
	{
		if (Has (resName, resGroup))
			return resData[resGroup][resName];
		return (T)null;
	}

	/// <summary>
	/// The no-argument callback only signals completion; the Action&lt;T&gt; form receives the
	/// first name's asset or null, and the Action&lt;List&lt;T&gt;&gt; form receives one entry per
	/// name.
	/// </summary>
	public void LoadUncompressed(string resName, int resGroup, System.Action callback = null)
	{
		StartCoroutine(LoadResource(new List<string>{resName},resGroup, true, callback,null,null));
	}
	public void LoadUncompressed(string resName, int resGroup, System.Action<T> callback)
	{
		StartCoroutine(LoadResource(new List<string>{resName}, resGroup, true, null, callback,null));
	}
	public void LoadUncompressed(List<string> resNames, int resGroup, System.Action callback = null)
	{
		StartCoroutine(LoadResource(resNames, resGroup, true, callback, null,null));
	}
	public void LoadUncompressed(List<string> resNames, int resGroup, System.Action<List<T>> callback)
	{
		StartCoroutine(LoadResource(resNames, resGroup, true, null,null, callback));
	}
	
	public void LoadCompressed(string resName, int resGroup, System.Action callback)
	{
		StartCoroutine(LoadResource(new List<string>{resName}, resGroup, false, callback,null,null));
	}
	public void LoadCompressed(string resName, int resGroup, System.Action<T> callback)
	{
		StartCoroutine(LoadResource(new List<string>{resName}, resGroup, false, null, callback,null));
	}
	public void LoadCompressed(List<string> resNames, int resGroup, System.Action callback)
	{
		StartCoroutine(LoadResource(resNames, resGroup, false, callback,null,null));
	}
	public void LoadCompressed(List<string> resNames, int resGroup, System.Action<List<T>> callback)
	{
		StartCoroutine(LoadResource(resNames, resGroup, false, null,null, callback));
	}
	bool loading;
	string url;
	IEnumerator LoadResource(List<string> resNames, int resGroup, bool uncompressed, System.Action callback1, System.Action<T> callback2, System.Action<List<T>> callback3)
	{
		// Waits a frame at a time until the running batch clears loading, so batches started
		// together run in turn.
		while(loading){
			yield return 1;
		}
		loading = true;

		if(onStart != null)
			onStart();

		ProjFileManager pMgr = ProjFileManager.Instance;
		int i = 0;
		for (int len = resNames.Count; i < len; i++)
		{
			string resName = resNames[i];
			// Empty or already cached names are skipped without loading, but still appear in
			// callback results.
			if(string.IsNullOrEmpty(resName)||Has (resName,resGroup))
				continue;
			
			AssetBundle ab = null;
			if(uncompressed){
				// Builds {uncompressedURL}{name}__{record}.unity3d, where record comes from
				// ProjFileManager.GetFileRecord.
				url = string.Format("{0}{1}__{2}.unity3d", uncompressedURL, resName,pMgr.GetFileRecord(resName));
				ab = AssetBundle.CreateFromFile(url);
				if(ab == null)
				{
					Debug.LogWarning("[Error] not find assetbundle, resName = " + resName + ", url = " + url);
					continue;
				}
			}else{
				url = string.Format("{0}{1}.unity3d", compressedURL, resName);
				var www = new WWW(url);
				yield return www;
				if(!string.IsNullOrEmpty(www.error))
				{
					Debug.LogWarning("[Error] not find assetbundle, resName = " + resName + ", url = " + url);
					continue;
				}
				ab = www.assetBundle;
			}
			// A null bundle only skips this name; the batch goes on.
			if(ab == null)
			{
				Debug.LogWarning("[Error] not find assetbundle, resName = " + resName + ", url = " + url);
				continue;
			}
			AssetBundleRequest rq = ab.LoadAsync(resName, typeof(T));
			yield return rq;
			// Same as above: an asset missing from the bundle only skips this name.
			if(rq.asset == null)
			{
				Debug.LogWarning("[Error] rq not asset in, resName = " + resName + ", url = " + url);
				ab.Unload(false);
				continue;
			}
			T res = rq.asset as T;
			if(res != null)
			{
				if(!resData.ContainsKey(resGroup))
					resData.Add(resGroup, new Dictionary<string, T>());
				// Guards Add against a duplicate key.
				if(!resData[resGroup].ContainsKey(resName))
					resData[resGroup].Add (resName, res);
			}
			else
			{
				Debug.LogWarning("[Error] is not a " + (typeof(T).ToString())+" asset, resName = " + resName + ", url + " + url);
			}
			// Unload(false) frees the bundle but keeps the loaded asset, which the cache still
			// references.
			ab.Unload(false);
		}
		yield return 1;
		
		if(callback1 != null)
			callback1();
		// Only the first name is reported, as null if it failed to load.
		if(callback2 != null)
			callback2(Get2 (resNames[0], resGroup));
		if(callback3 != null)
		{
			List<T> texs = new List<T>();
			int i2 = 0;
			int len = resNames.Count;
			// The list matches resNames index for index, with null for failed or empty names.
			for(;i2<len;i2++)
				texs.Add(Get2(resNames[i2], resGroup));
			callback3(texs);
		}
		
		if(onEnd != null)
			onEnd();
		
		// Cleared after the callbacks, so a load started inside a callback waits for this batch to
		// finish.
		loading = false;
	}
	
	public void UnLoad(string resName,int resGroup)
	{
		UnLoad(new List<string>{resName}, resGroup);
	}
	
	/// <summary>
	/// Uncached names are ignored, and the group entry remains even when emptied.
	/// </summary>
	public void UnLoad(List<string> resNames, int resGroup)
	{
		if(!resData.ContainsKey(resGroup))
			return;

		Dictionary<string,T> cLib = resData[resGroup];
		for (int i= 0, len = resNames.Count; i<len; i++)
		{
			string resName = resNames[i];
			if(cLib.ContainsKey (resName))
				cLib.Remove(resName);
		}
		Resources.UnloadUnusedAssets ();
	}

	public void UnLoad(int resGroup)
	{
		if(resData.ContainsKey (resGroup))
		{
			resData[resGroup].Clear ();
			resData.Remove(resGroup);
			Resources.UnloadUnusedAssets ();
		}
	}
	public void UnLoadAll()
	{
		foreach(KeyValuePair<int, Dictionary<string,T>> pair in resData)
		{
			pair.Value.Clear ();
		}
		resData.Clear ();
		Resources.UnloadUnusedAssets ();
	}
	
	/// <summary>
	/// Clears the static instance so the next Instance access searches the scene again.
	/// </summary>
	void OnDestroy()
	{
		instance = null;
		UnLoadAll ();
	}
}
