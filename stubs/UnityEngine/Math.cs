// Stand-in for the Unity engine, not the engine itself: the maths types this project calls. Rotations are about z only, as in a 2D game.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	[Serializable]
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2( float x, float y ) { this.x = x; this.y = y; }

		public static Vector2 zero { get { return new Vector2( 0f, 0f ); } }
		public static Vector2 up { get { return new Vector2( 0f, 1f ); } }
		public static Vector2 down { get { return new Vector2( 0f, -1f ); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float)Math.Sqrt( sqrMagnitude ); } }
		public Vector2 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static float Dot( Vector2 a, Vector2 b ) { return a.x * b.x + a.y * b.y; }
		public static Vector2 operator +( Vector2 a, Vector2 b ) { return new Vector2( a.x + b.x, a.y + b.y ); }
		public static Vector2 operator -( Vector2 a, Vector2 b ) { return new Vector2( a.x - b.x, a.y - b.y ); }
		public static Vector2 operator -( Vector2 a ) { return new Vector2( -a.x, -a.y ); }
		public static Vector2 operator *( Vector2 a, float d ) { return new Vector2( a.x * d, a.y * d ); }
		public static Vector2 operator *( float d, Vector2 a ) { return a * d; }
		public static Vector2 operator /( Vector2 a, float d ) { return new Vector2( a.x / d, a.y / d ); }
		public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y, 0f ); }
		public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }
		public override string ToString() { return "(" + x.ToString( "F2" ) + ", " + y.ToString( "F2" ) + ")"; }
	}

	[Serializable]
	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3( float x, float y, float z = 0f ) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3( 0f, 0f, 0f ); } }
		public static Vector3 up { get { return new Vector3( 0f, 1f, 0f ); } }
		public static Vector3 right { get { return new Vector3( 1f, 0f, 0f ); } }
		public float magnitude { get { return (float)Math.Sqrt( x * x + y * y + z * z ); } }

		public static Vector3 Lerp( Vector3 a, Vector3 b, float t ) { t = Mathf.Clamp01( t ); return a + ( b - a ) * t; }
		public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
		public static Vector3 operator -( Vector3 a, Vector3 b ) { return new Vector3( a.x - b.x, a.y - b.y, a.z - b.z ); }
		public static Vector3 operator *( Vector3 a, float d ) { return new Vector3( a.x * d, a.y * d, a.z * d ); }
		public static Vector3 operator *( float d, Vector3 a ) { return a * d; }
		public static bool operator ==( Vector3 a, Vector3 b ) { return ( a - b ).magnitude < 1e-5f; }
		public static bool operator !=( Vector3 a, Vector3 b ) { return !( a == b ); }
		public override string ToString() { return "(" + x.ToString( "F2" ) + ", " + y.ToString( "F2" ) + ", " + z.ToString( "F2" ) + ")"; }
	}

	[Serializable]
	public struct Quaternion
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion( float x, float y, float z, float w ) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion( 0f, 0f, 0f, 1f ); } }

		public static Quaternion Euler( float x, float y, float z )
		{
			float half = z * Mathf.Deg2Rad * 0.5f;
			return new Quaternion( 0f, 0f, Mathf.Sin( half ), Mathf.Cos( half ) );
		}

		public Vector3 eulerAngles
		{
			get
			{
				float z = 2f * Mathf.Atan2( this.z, w ) * Mathf.Rad2Deg;
				return new Vector3( 0f, 0f, ( z % 360f + 360f ) % 360f );
			}
		}

		public static Quaternion Inverse( Quaternion q ) { return new Quaternion( -q.x, -q.y, -q.z, q.w ); }

		public static Quaternion Lerp( Quaternion a, Quaternion b, float t )
		{
			t = Mathf.Clamp01( t );
			float sign = a.z * b.z + a.w * b.w < 0f ? -1f : 1f;
			Quaternion q = new Quaternion( 0f, 0f, a.z + ( b.z * sign - a.z ) * t, a.w + ( b.w * sign - a.w ) * t );
			float m = Mathf.Sqrt( q.z * q.z + q.w * q.w );
			return new Quaternion( 0f, 0f, q.z / m, q.w / m );
		}

		public static Quaternion operator *( Quaternion a, Quaternion b )
		{
			return new Quaternion( 0f, 0f, a.w * b.z + a.z * b.w, a.w * b.w - a.z * b.z );
		}

		public static Vector3 operator *( Quaternion q, Vector3 v )
		{
			float angle = 2f * Mathf.Atan2( q.z, q.w );
			float c = Mathf.Cos( angle );
			float s = Mathf.Sin( angle );
			return new Vector3( v.x * c - v.y * s, v.x * s + v.y * c, v.z );
		}
	}

	[Serializable]
	public struct Color
	{
		public float a;

		/// <summary>
		/// Only alpha is kept: r, g and b are dropped in this stub, while Unity's Color stores all
		/// four.
		/// </summary>
		public Color( float r, float g, float b, float a = 1f ) { this.a = a; }

		public static Color white { get { return new Color( 1f, 1f, 1f ); } }
		public static Color red { get { return new Color( 1f, 0f, 0f ); } }
	}

	[Serializable]
	public struct Rect
	{
		public float width;
		public float height;

		/// <summary>
		/// x and y are dropped in this stub, unlike Unity's Rect, which keeps its position.
		/// </summary>
		public Rect( float x, float y, float width, float height ) { this.width = width; this.height = height; }
	}

	[Serializable]
	public class RectOffset
	{
		public int left;
		public int right;
		public int top;
		public int bottom;

		public RectOffset() { }
		public RectOffset( int left, int right, int top, int bottom ) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
	}

	public static class Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Deg2Rad = PI / 180f;
		public const float Rad2Deg = 180f / PI;

		public static float Sin( float f ) { return (float)Math.Sin( f ); }
		public static float Cos( float f ) { return (float)Math.Cos( f ); }
		public static float Acos( float f ) { return (float)Math.Acos( f ); }
		public static float Atan2( float y, float x ) { return (float)Math.Atan2( y, x ); }
		public static float Sqrt( float f ) { return (float)Math.Sqrt( f ); }
		public static float Abs( float f ) { return Math.Abs( f ); }
		public static float Min( float a, float b ) { return Math.Min( a, b ); }
		public static float Max( float a, float b ) { return Math.Max( a, b ); }
		public static float Clamp( float v, float min, float max ) { return v < min ? min : v > max ? max : v; }
		public static float Clamp01( float v ) { return Clamp( v, 0f, 1f ); }
		public static float Lerp( float a, float b, float t ) { return a + ( b - a ) * Clamp01( t ); }
		public static int CeilToInt( float f ) { return (int)Math.Ceiling( f ); }

		public static float DeltaAngle( float current, float target )
		{
			float d = ( target - current ) % 360f;
			if( d > 180f ) d -= 360f;
			// An exact -180 is left as -180 here, where Unity gives 180.
			if( d < -180f ) d += 360f;
			return d;
		}
	}

	public static class Random
	{
		/// <summary>
		/// A fixed seed makes each run give the same numbers, unlike Unity, which seeds differently
		/// at each launch.
		/// </summary>
		static System.Random random = new System.Random( 1 );

		internal static void Reset() { random = new System.Random( 1 ); }

		public static float value { get { return (float)random.NextDouble(); } }
		/// <summary>
		/// max itself never comes back here, as NextDouble stays below 1; Unity's float Range can
		/// return max.
		/// </summary>
		public static float Range( float min, float max ) { return min + ( max - min ) * value; }
		public static int Range( int min, int max ) { return max > min ? random.Next( min, max ) : min; }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time;
		public float value;

		public Keyframe( float time, float value ) { this.time = time; this.value = value; }
	}

	// Straight lines between the keys.
	[Serializable]
	public class AnimationCurve
	{
		public List<Keyframe> keys = new List<Keyframe>();

		public AnimationCurve() { }
		public AnimationCurve( params Keyframe[] keys ) { this.keys.AddRange( keys ); }

		public float Evaluate( float t )
		{
			if( keys.Count == 0 ) return 0f;
			if( t <= keys[ 0 ].time ) return keys[ 0 ].value;
			for( int i = 1; i < keys.Count; i++ )
			{
				if( t <= keys[ i ].time )
				{
					Keyframe a = keys[ i - 1 ];
					Keyframe b = keys[ i ];
					return a.value + ( b.value - a.value ) * ( t - a.time ) / ( b.time - a.time );
				}
			}
			return keys[ keys.Count - 1 ].value;
		}
	}
}
