// Stand-in for the Unity engine, not the engine itself: particles, sound, sprites and lines hold their state; nothing is drawn or heard.
using System;

namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public int maxParticles = 1000;
		public float emissionRate = 10f;
		public bool isPlaying = true;
		Particle[] particles = new Particle[ 0 ];

		public struct Particle
		{
			public Vector3 position;
			public Color startColor;
		}

		public struct MinMaxCurve
		{
			public float constantMin;
			public float constantMax;
		}

		public struct EmissionModule
		{
			internal ParticleSystem system;

			public MinMaxCurve rate
			{
				get { return new MinMaxCurve { constantMin = system.emissionRate, constantMax = system.emissionRate }; }
				// Keeps only constantMax, so a min and max pair collapses to one rate, unlike
				// Unity, which stores both constants.
				set { system.emissionRate = value.constantMax; }
			}
		}

		public EmissionModule emission { get { return new EmissionModule { system = this }; } }

		public void Play() { isPlaying = true; }

		// A playing system holds maxParticles particles.
		public int GetParticles( Particle[] into )
		{
			if( !isPlaying )
			{
				return 0;
			}
			// Reports maxParticles particles while playing, where Unity returns only those alive.
			Array.Resize( ref particles, maxParticles );
			int n = Math.Min( into.Length, maxParticles );
			Array.Copy( particles, into, n );
			return n;
		}

		public void SetParticles( Particle[] from, int size )
		{
			Array.Copy( from, particles, Math.Min( size, particles.Length ) );
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool isPlaying;

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class Sprite : Object { }

	public class Renderer : Component
	{
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class LineRenderer : Renderer
	{
		public int positionCount;
		public Vector3[] positions;

		public void SetPositions( Vector3[] p ) { positions = (Vector3[])p.Clone(); }
	}

	public class Animation : Behaviour { }

	public class Canvas : Behaviour { }
}
