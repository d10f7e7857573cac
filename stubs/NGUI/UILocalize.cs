// Stand-in for NGUI's UILocalize: puts the localized text of its key on the label of its object.
using UnityEngine;

public class UILocalize : MonoBehaviour
{
	public string key;

	bool started;

	void OnEnable()
	{
		if (started) OnLocalize();
	}

	void Start()
	{
		started = true;
		OnLocalize();
	}

	void OnLocalize()
	{
		UILabel label = GetComponent<UILabel>();
		if (label != null && !string.IsNullOrEmpty(key)) label.text = Localization.Get(key);
	}
}
