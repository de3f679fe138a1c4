using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// One texture atlas: its size in pixels and the sprite regions that AtlasIndex0 names.
	/// </summary>
	public class GameAtlas
	{
		public int width;
		public int height;
		public AtlasCoord[] coordinates;
	}
}
