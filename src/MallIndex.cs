/*
 * Holds a hash id paired with an integer index, with no logic.
 */
using UnityEngine;
using LitJson;

public class MallIndex {

    public int hashId;
    public int index;
}
