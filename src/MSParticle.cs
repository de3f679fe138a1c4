using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// One multi-stage particle slot: an effect that runs a step per frame while frame counts
	/// down to 0. special carries the shape or count some types need.
	/// </summary>
	public class MSParticle
	{
		public MSPType type;
		public Vector2 pos;
		public Color c1;
		public Color c2;
		public int frame;
		public int special;
	}
}
