// Stand-in for the Unity engine, not the engine itself: time, input, platform, settings, resources, camera, gizmos and attributes, only as far as this project calls them.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Time
	{
		/// <summary>
		/// A fixed, writable step here; in Unity deltaTime is read-only and follows each frame's
		/// real length.
		/// </summary>
		public static float deltaTime = 0.02f;
		public static float time;
	}

	public static class Debug
	{
		public static void Log( object message ) { Console.WriteLine( message ); }
		public static void LogError( object message ) { Console.WriteLine( message ); }
	}

	public enum RuntimePlatform
	{
		WindowsPlayer,
		OSXPlayer,
		LinuxPlayer,
		WindowsEditor,
		OSXEditor,
		LinuxEditor,
		Android,
		IPhonePlayer
	}

	// Set by the host: a desktop player unless told otherwise.
	public static class Application
	{
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool isEditor;
	}

	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt( string key, int defaultValue = 0 ) { return ints.TryGetValue( key, out int v ) ? v : defaultValue; }
	}

	public static class Resources
	{
		public static Object Load( string path ) { return EngineHost.resources.TryGetValue( path, out Object o ) ? o : null; }
	}

	public enum KeyCode
	{
		UpArrow,
		DownArrow,
		LeftArrow,
		RightArrow,
		Space,
		LeftShift,
		F1,
		F2
	}

	// Keys and tilt are set by the host with SetKey and acceleration.
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> wentDown = new HashSet<KeyCode>();
		public static Vector3 acceleration;

		public static bool GetKey( KeyCode key ) { return held.Contains( key ); }
		public static bool GetKeyDown( KeyCode key ) { return wentDown.Contains( key ); }

		public static void SetKey( KeyCode key, bool down )
		{
			if( down && held.Add( key ) )
			{
				wentDown.Add( key );
			}
			if( !down )
			{
				held.Remove( key );
			}
		}

		internal static void EndStep() { wentDown.Clear(); }

		internal static void Reset()
		{
			held.Clear();
			wentDown.Clear();
			acceleration = Vector3.zero;
		}
	}

	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float aspect = 16f / 9f;

		public Vector3 ViewportToWorldPoint( Vector3 v )
		{
			Vector3 p = transform.position;
			// Ignores the camera's rotation and always projects orthographically, unlike Unity's
			// camera.
			return new Vector3( p.x + ( v.x - 0.5f ) * 2f * orthographicSize * aspect, p.y + ( v.y - 0.5f ) * 2f * orthographicSize, p.z + v.z );
		}
	}

	public static class LayerMask
	{
		static readonly Dictionary<string, int> layers = new Dictionary<string, int>();

		public static int NameToLayer( string name )
		{
			if( !layers.TryGetValue( name, out int layer ) )
			{
				// An unknown name gets a new layer from 8 upward in this stub, unlike Unity, which
				// gives -1.
				layer = layers[ name ] = 8 + layers.Count;
			}
			return layer;
		}
	}

	// Drawing is the renderer's: these draw nothing.
	public static class Gizmos
	{
		public static Color color;
		public static void DrawLine( Vector3 from, Vector3 to ) { }
	}

	[AttributeUsage( AttributeTargets.Field )]
	public class SerializeField : Attribute { }

	[AttributeUsage( AttributeTargets.Field )]
	public class HideInInspector : Attribute { }

	public class ExecuteInEditMode : Attribute { }

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu( string menuName, int order = 0 ) { }
	}

	public class CreateAssetMenuAttribute : Attribute { }
}
