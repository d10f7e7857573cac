/*
 * GetNPCCData prefers the NPC's fixedData and otherwise looks it up by nameKey through
 * RoleManager, giving null without one. SetTaskSign removes any existing sign before adding a new
 * one, and for none only removes it.
 */
using UnityEngine;


public static class NPCBaseExtends
{
    public static NPCCData GetNPCCData(this NPCBase n)
    {
        if (n.fixedData != null)
            return n.fixedData;

        return RoleManager.Instance != null ? RoleManager.Instance.GetNPCDataInCurrArea(n.nameKey) : null;
    }

    public static void SetTaskSign(this NPCBase n, TaskSignType type)
    {
        if (type == TaskSignType.none)
        {
            n.RemoveTaskSign();
        }
        else
        {
            if (n.taskSign != null)
            {
                n.RemoveTaskSign();
            }

            n.AddTaskSign(type);
        }
    }
}
