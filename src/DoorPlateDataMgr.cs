/*
 * ScriptableObject holding the door plate list, with three linear lookups: by door id, by area
 * type together with event id, and by area type matched against each item's position strings. Each
 * lookup returns the first match in list order, or null when nothing matches.
 */
using UnityEngine;
using System.Collections.Generic;

public class DoorPlateDataMgr :ScriptableObject
{
    [SerializeField]
    private List<DoorPlateItem> doorList;

    private DoorPlateDataMgr mgr;

    public DoorPlateItem GetDoorPlateById(int doorId)
    {
        for (int i = 0; i < doorList.Count; i++)
        {
            if (doorList[i].doorId == doorId)
            {
                return doorList[i];
            }
        }

        return null;
    }


    public DoorPlateItem GetDoorPlateByAreaAndEventId(GameAreaType type, int eventId)
    {
        for (int i = 0; i < doorList.Count; i++)
        {
            // Both the area and the event id must match; for duplicate pairs the earlier item in
            // the list wins.
            if (doorList[i].areType == type && doorList[i].EventID == eventId)
            {
                return doorList[i];
            }
        }

        return null;
    }

    public DoorPlateItem GetDoorPlateByType(GameAreaType type)
    {
        for (int i = 0; i < doorList.Count; i++)
        {
            DoorPlateItem dp = doorList[i];
            for (int j = 0; j < dp.position.Count; j++)
            {
                // The enum is matched by its member name, so type.ToString() must equal a position
                // entry exactly, case included.
                if (type.ToString() == dp.position[j])
                {
                    return dp;
                }
            }
        }
        return null;
    }
}
