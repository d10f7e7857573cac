// Stand-in for tk2d's tk2dRuntime.TileMap.TileInfo: the int a tile id carries (the game's event codes).
namespace tk2dRuntime.TileMap
{
	public class TileInfo
	{
		public int intVal;
	}
}
