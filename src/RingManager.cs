using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// Fixed pool of expanding rings. Each live ring grows by grow per reference frame and fades by
	/// fade per second until its alpha is gone.
	/// </summary>
	public class RingManager
	{
		public class Ring
		{
			public bool alive;
			public float radius;
			public float grow;
			public Color color;
			public float fade;
		}

		public int MAX_RINGS;
		public Ring[] ring;
		RGame game;

		public RingManager(RGame g, int max_rings)
		{
			game = g;
			MAX_RINGS = max_rings;
			ring = new Ring[MAX_RINGS];
			for (int i = 0; i < MAX_RINGS; i++) {
				ring[i] = new Ring();
			}
		}

		public void Update()
		{
			for (int i = 0; i < MAX_RINGS; i++) {
				Ring r = ring[i];
				if (!r.alive) continue;
				r.radius += r.grow * RGame.FRAMETIME_RATIO;
				r.color.a -= r.fade * RGame.FRAMETIME_ACTUAL;
				if (r.color.a <= 0f) r.alive = false;
			}
		}

		public void DestroyAll()
		{
			for (int i = 0; i < MAX_RINGS; i++) {
				ring[i].alive = false;
			}
		}
	}
}
