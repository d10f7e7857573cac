// Stand-in for tk2d's tk2dSpriteAnimationFrame: one frame of a clip.
using System;

[Serializable]
public class tk2dSpriteAnimationFrame
{
}
