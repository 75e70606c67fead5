// Stand-in for the Unity engine's ParticleSystem: nothing is emitted or drawn; it tracks playing,
// paused and its time, and keeps the particles a script hands it until their lifetime runs out.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Color32 startColor { get; set; }
			public float startLifetime { get; set; }
			/// <summary>The lifetime left.</summary>
			public float lifetime { get; set; }
		}

		bool playing, paused;
		float _time;
		Particle[] particles = new Particle[0];

		static ParticleSystem() { Engine.onAdvance += advanceAll; }

		public ParticleSystem() {
			loop = true;
			duration = 5;
			maxParticles = 1000;
		}

		public bool loop { get; set; }
		public int maxParticles { get; set; }
		/// <summary>Length of one cycle in seconds (the engine sets it in its main module; the host sets it here).</summary>
		public float duration { get; set; }

		public bool isPlaying { get { return playing && !paused; } }
		public bool isPaused { get { return paused; } }
		public float time { get { return _time; } set { _time = Math.Max(0, value); } }

		List<ParticleSystem> systems(bool withChildren) {
			List<ParticleSystem> list = new List<ParticleSystem>();
			if (withChildren) list.AddRange(GetComponentsInChildren<ParticleSystem>(true));
			else list.Add(this);
			return list;
		}

		/// <summary>A paused system goes on from where it was; a stopped one starts from 0.</summary>
		public void Play(bool withChildren = true) {
			foreach (ParticleSystem p in systems(withChildren)) {
				if (!p.playing) p._time = 0;
				p.playing = true;
				p.paused = false;
			}
		}

		public void Pause(bool withChildren = true) {
			foreach (ParticleSystem p in systems(withChildren)) if (p.playing) p.paused = true;
		}

		public void Stop(bool withChildren = true) {
			foreach (ParticleSystem p in systems(withChildren)) {
				p.playing = false;
				p.paused = false;
				p._time = 0;
			}
		}

		public void Clear(bool withChildren = true) {
			foreach (ParticleSystem p in systems(withChildren)) p.particles = new Particle[0];
		}

		public int GetParticles(Particle[] particles) {
			int n = Math.Min(particles.Length, this.particles.Length);
			Array.Copy(this.particles, particles, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size) {
			int n = Math.Max(0, Math.Min(Math.Min(size, particles.Length), maxParticles));
			Particle[] copy = new Particle[n];
			Array.Copy(particles, copy, n);
			this.particles = copy;
		}

		static void advanceAll() {
			foreach (Object o in Engine.findObjects(typeof(ParticleSystem))) {
				ParticleSystem p = (ParticleSystem)o;
				if (!p.playing || p.paused) continue;
				float dt = Time.deltaTime;
				if (p.particles.Length > 0) {
					List<Particle> alive = new List<Particle>();
					foreach (Particle q in p.particles) {
						Particle r = q;
						r.lifetime -= dt;
						if (r.lifetime > 0) alive.Add(r);
					}
					p.particles = alive.ToArray();
				}
				p._time += dt;
				if (p._time < p.duration) continue;
				if (p.loop && p.duration > 0) p._time %= p.duration;
				else {
					p._time = p.duration;
					p.playing = false;
				}
			}
		}
	}

	/// <summary>A colour in bytes, as a particle holds it.</summary>
	public struct Color32
	{
		public byte g;

		public Color32(byte r, byte g, byte b, byte a) {
			this.g = g;
		}

		static byte toByte(float f) { return (byte)Math.Round(Mathf.Clamp01(f) * 255); }

		public static implicit operator Color32(Color c) { return new Color32(toByte(c.r), toByte(c.g), toByte(c.b), toByte(c.a)); }
	}
}
