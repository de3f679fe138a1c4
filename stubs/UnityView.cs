// Stand-in for UnityEngine's Camera and box collider: the orthographic screen-to-world mapping and a
// real ray/box intersection, which is how a touch reaches the game.
using System;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; }

		// Orthographic view centred on the camera, 2 * orthographicSize high, Screen.width / Screen.height
		// wide per unit of height; pixel (0, 0) is the bottom-left corner. The ray looks along +z.
		public Ray ScreenPointToRay(Vector3 pos)
		{
			Vector3 c = transform.position;
			float h = orthographicSize * 2f;
			float w = h * Screen.width / Screen.height;
			float x = c.x + (pos.x / Screen.width - 0.5f) * w;
			float y = c.y + (pos.y / Screen.height - 0.5f) * h;
			return new Ray(new Vector3(x, y, c.z), new Vector3(0f, 0f, 1f));
		}
	}

	public class Collider : Component
	{
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;

		// Slab test against the axis-aligned box (center and size in world units, offset by the
		// transform's position). A ray that starts inside the box hits at its origin.
		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = default;
			Vector3 p = transform.position;
			Vector3 c = new Vector3(p.x + center.x, p.y + center.y, p.z + center.z);
			float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] d = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] lo = { c.x - size.x * 0.5f, c.y - size.y * 0.5f, c.z - size.z * 0.5f };
			float[] hi = { c.x + size.x * 0.5f, c.y + size.y * 0.5f, c.z + size.z * 0.5f };
			float tmin = 0f, tmax = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				if (d[i] == 0f)
				{
					if (o[i] < lo[i] || o[i] > hi[i]) return false;
					continue;
				}
				float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
				tmin = Math.Max(tmin, Math.Min(t1, t2));
				tmax = Math.Min(tmax, Math.Max(t1, t2));
				if (tmin > tmax) return false;
			}
			hitInfo.point = new Vector3(o[0] + d[0] * tmin, o[1] + d[1] * tmin, o[2] + d[2] * tmin);
			return true;
		}
	}
}
