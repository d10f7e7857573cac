/// <summary>
/// NPC look; the name makes the prefab path ("NPC/" + type) and icon names. No value is named in the code;
/// the assets decide the names.
/// </summary>
public enum NPCType
{
}
