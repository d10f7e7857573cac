// Stand-in for tk2d's tk2dSprite.
public class tk2dSprite : tk2dBaseSprite
{
}
