/*
 * Editor helper run from the SetSize context menu. Every UITexture under item becomes tex_W_H
 * square and the sprite at the same index becomes sp_W_H square, so item needs at least as many
 * sprites as textures.
 */
using UnityEngine;

public class SetTextureSize : MonoBehaviour {
    public GameObject item;
    public int sp_W_H = 90;
    public int tex_W_H = 82;
    [ContextMenu("SetSize")]
    public void SetSize () {
        UITexture[] texs = item.GetComponentsInChildren<UITexture>();
        UISprite[] sps = item.GetComponentsInChildren<UISprite>();
        for (int i = 0; i < texs.Length; i++)
        {
            texs[i].width = tex_W_H;
            texs[i].height = tex_W_H;

            sps[i].width = sp_W_H;
            sps[i].height = sp_W_H;
        }
	}
}
