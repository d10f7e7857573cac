/*
 * Scales an object so its size follows its texture's pixel size at 512 pixels per unit times
 * scale. This runs from the editor context menu, or from UpdateTex, which also swaps in a new
 * texture and stands the object on a pivot.
 */
using UnityEngine;

public class ScaleAdjustX : MonoBehaviour {

    public float scale = 1f;

    [ContextMenu("Adjust")]
    public void Adjust()
    {
        float TileSize = 512;
        Texture t = renderer.sharedMaterial.mainTexture;
        float scaleX = (float)t.width / TileSize;
        float scaleY = (float)t.height / TileSize;
        transform.localScale = new Vector3(scaleX * scale, scaleY * scale, 1);
    }

    public void UpdateTex(Texture tex, Transform pivot)
    {
        // renderer.material gives this renderer its own material instance before the texture is
        // changed.
        renderer.material.mainTexture = tex;
        float TileSize = 512;
        float scaleX = (float)tex.width / TileSize;
        float scaleY = (float)tex.height / TileSize;
        transform.localScale = new Vector3(scaleX * scale, scaleY * scale, 1);

        Vector3 pos = pivot.position;
        // Raising by half the scaled height puts the bottom edge on the pivot; e.g. 1024 px tall
        // at scale 1 lifts it by 1 unit.
        transform.position = new Vector3(pos.x, pos.y + scaleY * scale * 0.5f, pos.z);

        // The small z step is applied in local space, after the world placement above.
        transform.localPosition = transform.localPosition - new Vector3(0, 0, 0.1f);
    }
}
