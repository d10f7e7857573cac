/*
 * Shows the single child texture that matches the block's direction: index 0 for Right, 1 for
 * None, 2 for Left. Any other value leaves all of them hidden.
 */
using UnityEngine;

public class BrainBlock : MonoBehaviour
{
    public GameObject[] tex = null;
    public DirType dirtype = DirType.None;

    public void UpdateBlockTexture()
    {
        for (int i = 0, j = tex.Length; i < j; i++)
        {
            tex[i].SetActive(false);
        }

        switch (dirtype)
        {
            case DirType.Right: tex[0].SetActive(true); break;
            case DirType.None: tex[1].SetActive(true); break;
            case DirType.Left: tex[2].SetActive(true); break;
        }

    }
}
