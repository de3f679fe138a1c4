using UnityEngine;

namespace Ralvelia
{
	/// <summary>
	/// One sprite particle. position and scale (half-extents) are in UI units; color.a is its
	/// current alpha, and color flickers between color1 and color2.
	/// </summary>
	public class Particle
	{
		public bool alive;
		public bool resize;
		public int tex_index;
		public Vector2 position;
		public Vector2 direction;
		public float speed;
		public float angle_vel;
		public float gravity;
		public float drag;
		public float rotation;
		public Vector2 scale;
		public Vector2 scale_vel;
		public Color color;
		public Color color1;
		public Color color2;
		public float alpha;
		public float fade;
	}

	/// <summary>
	/// Fixed pool of particles, all built up front. A spawn takes the next free slot and, when
	/// every slot is busy, replaces the oldest one in ring order.
	/// </summary>
	public class ParticleManager
	{
		public int MAX_PARTICLES;
		public Particle[] particle;
		int next_particle;
		RGame game;

		public ParticleManager(RGame g, int max_particles)
		{
			game = g;
			MAX_PARTICLES = max_particles;
			particle = new Particle[MAX_PARTICLES];
			for (int i = 0; i < MAX_PARTICLES; i++) {
				particle[i] = new Particle();
			}
		}

		Particle NextParticle()
		{
			for (int i = 0; i < MAX_PARTICLES; i++) {
				int idx = (next_particle + i) % MAX_PARTICLES;
				if (!particle[idx].alive) {
					next_particle = (idx + 1) % MAX_PARTICLES;
					return particle[idx];
				}
			}
			Particle p = particle[next_particle];
			next_particle = (next_particle + 1) % MAX_PARTICLES;
			return p;
		}

		/// <summary>
		/// Spawns one particle moving along dir at speed units per reference frame. Size is the
		/// half-extent and grows by size_vel each reference frame; alpha falls by fade per second.
		/// </summary>
		public void Single2(int tex, Vector2 pos, Vector2 dir, float speed, float angle_vel, float gravity, float drag,
			Vector2 size, Vector2 size_vel, Color c1, Color c2, float alpha, float fade, bool resize = false)
		{
			Particle p = NextParticle();
			p.alive = true;
			p.resize = resize;
			p.tex_index = tex;
			p.position = pos;
			p.direction = dir;
			p.speed = speed;
			p.angle_vel = angle_vel;
			p.gravity = gravity;
			p.drag = drag;
			p.rotation = 0f;
			p.scale = size;
			p.scale_vel = size_vel;
			p.color1 = c1;
			p.color2 = c2;
			p.alpha = alpha;
			p.fade = fade;
			p.color = c1;
			p.color.a = alpha;
		}

		public void Single(int tex, Vector2 pos, Vector2 dir, float speed, float angle_vel, float gravity, float drag,
			Vector2 size, Vector2 size_vel, Color c, float alpha, float fade)
		{
			Single2(tex, pos, dir, speed, angle_vel, gravity, drag, size, size_vel, c, c, alpha, fade);
		}

		/// <summary>
		/// count streaks spread over ±range_x, ±range_y around pos, all heading along angle
		/// (radians, give or take spread) at a speed between speed_min and speed_max.
		/// </summary>
		public void DirectionalStreaks2(int tex, Vector2 pos, int count, float range_x, float range_y, float angle,
			Vector2 size, Vector2 size_vel, float speed_min, float speed_max, float spread,
			Color c1, Color c2, float alpha, float fade_min, float fade_max, bool resize = false)
		{
			for (int i = 0; i < count; i++) {
				Vector2 p = pos;
				p.x += Random.Range(-range_x, range_x);
				p.y += Random.Range(-range_y, range_y);
				float a = angle + Random.Range(-spread, spread);
				Single2(tex, p, new Vector2(Mathf.Cos(a), Mathf.Sin(a)), Random.Range(speed_min, speed_max), 0f, 0f, 0f,
					size, size_vel, c1, c2, alpha, Random.Range(fade_min, fade_max), resize);
			}
		}

		/// <summary>
		/// count particles placed in a box of ±box_w, ±box_h around pos, each heading up, down,
		/// left or right at speed, with a random size up to size.
		/// </summary>
		public void RandomBoxRange4Way(int tex, Vector2 pos, int count, float size_vel, float box_w, float box_h, float size,
			float speed, float drag, Color c, float alpha, float fade, bool resize = false)
		{
			for (int i = 0; i < count; i++) {
				Vector2 p = pos;
				p.x += Random.Range(-box_w, box_w);
				p.y += Random.Range(-box_h, box_h);
				Vector2 dir;
				switch (Random.Range(0, 4)) {
				case 0: dir = Vector2.up; break;
				case 1: dir = Vector2.down; break;
				case 2: dir = Vector2.right; break;
				default: dir = -Vector2.right; break;
				}
				Single2(tex, p, dir, speed, 0f, 0f, drag, Vector2.one * Random.Range(size * 0.5f, size), Vector2.one * size_vel,
					c, c, alpha, fade, resize);
			}
		}

		/// <summary>
		/// Moves, spins, grows and fades every live particle, and retires it once its alpha or its
		/// size is used up.
		/// </summary>
		public void UpdateSparkle()
		{
			float r = RGame.FRAMETIME_RATIO;
			for (int i = 0; i < MAX_PARTICLES; i++) {
				Particle p = particle[i];
				if (!p.alive) continue;
				p.position += p.direction * (p.speed * r);
				p.direction.y -= p.gravity * r;
				p.speed = Mathf.Max(0f, p.speed - p.drag * r);
				p.rotation += p.angle_vel * r;
				p.scale += p.scale_vel * r;
				p.alpha -= p.fade * RGame.FRAMETIME_ACTUAL;
				p.color = Color.Lerp(p.color1, p.color2, Random.value);
				p.color.a = Mathf.Max(0f, p.alpha);
				if (p.alpha <= 0f || p.scale.x <= 0f || p.scale.y <= 0f) {
					p.alive = false;
				}
			}
		}

		public void DestroyAll()
		{
			for (int i = 0; i < MAX_PARTICLES; i++) {
				particle[i].alive = false;
			}
		}
	}
}
