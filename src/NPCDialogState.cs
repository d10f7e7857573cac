/// <summary>
/// Dialog state of an NPC (NPCLoadData); no value is named in the code.
/// </summary>
public enum NPCDialogState
{
}
