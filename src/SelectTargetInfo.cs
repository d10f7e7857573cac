/// <summary>
/// Result of GetSelectTargetInfo: whether a target must be picked, and whether from the left side.
/// </summary>
public class SelectTargetInfo {
	public bool needSelect;
	public bool selectLeft;
}
