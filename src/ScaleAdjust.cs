/*
 * Editor context-menu tool that scales an object to its texture's pixel size at 350 pixels per
 * unit and places it relative to offset.
 */
using UnityEngine;

public class ScaleAdjust : MonoBehaviour
{
    public Vector3 offset;

    [ContextMenu("Adjust")]
    public void Adjust()
    {
        float TileSize = 350;
        Texture t = renderer.sharedMaterial.mainTexture;
        float scaleX = (float)t.width / TileSize;
        float scaleY = (float)t.height / TileSize;
        transform.localScale = new Vector3(scaleX, scaleY, 1);
        // Adding half of scaleY puts the bottom edge of a centered unit-height mesh at offset.y;
        // e.g. a 700 px tall texture gives scaleY 2 and y = offset.y + 1.
        transform.localPosition = new Vector3(offset.x
        , offset.y + scaleY * 0.5f
        , offset.z);
    }
}
