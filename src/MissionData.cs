using System;
using System.Xml.Serialization;

/// <summary>
/// 任务信息
/// </summary>
[Serializable]
public class MissionData
{
	/// <summary>
	/// 任务Id
	/// </summary>
	public int hashId;

	/// <summary>
	/// 任务状态
	/// </summary>
	public int state;

	/// <summary>
	/// 任务步骤
	/// </summary>
	public int step;

	/// <summary>
	/// 任务目标在任务面板的Id
	/// </summary>
	public int targetIdInPanel;
}
