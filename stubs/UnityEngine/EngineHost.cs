// Stand-in for the Unity engine's player loop, not the engine itself: the example and the tests step the scene with it.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly List<(MonoBehaviour target, string method, float time)> invokes = new List<(MonoBehaviour, string, float)>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		// What Resources.Load finds under that name.
		public static void AddResource( string name, Object asset ) { resources[ name ] = asset; }

		// A prefab stays out of the scene: only its copies wake and step.
		public static void MakePrefab( GameObject root ) { root.isPrefab = true; }

		internal static IEnumerable<Component> LiveComponents()
		{
			return objects.Where( o => o.activeInHierarchy && !Root( o ).isPrefab ).SelectMany( o => o.components ).ToArray();
		}

		static GameObject Root( GameObject go )
		{
			return go.transform.parent == null ? go : Root( go.transform.parent.gameObject );
		}

		internal static void Call( Component c, string name, object arg = null )
		{
			Type type = c.GetType();
			if( !methods.TryGetValue( ( type, name ), out MethodInfo m ) )
			{
				for( Type t = type; m == null && t != null; t = t.BaseType )
				{
					m = t.GetMethod( name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
				}
				methods[ ( type, name ) ] = m;
			}
			m?.Invoke( c, m.GetParameters().Length == 0 ? null : new[] { arg } );
		}

		internal static void Wake( IEnumerable<Component> components )
		{
			foreach( Component c in components.Where( c => !c.awoken && c.gameObject.activeInHierarchy ) )
			{
				c.awoken = true;
				Call( c, "Awake" );
			}
		}

		static IEnumerable<Behaviour> Stepping()
		{
			return LiveComponents().OfType<Behaviour>().Where( b => b && b.enabled && b.gameObject.activeInHierarchy );
		}

		// Start comes before a behaviour's first step and its first contacts, also for one made in this step.
		static void StartNew()
		{
			for( Behaviour[] fresh; ( fresh = Stepping().Where( b => !b.started ).ToArray() ).Length > 0; )
			{
				foreach( Behaviour b in fresh )
				{
					Wake( new[] { b } );
					b.started = true;
					Call( b, "Start" );
				}
			}
		}

		static void Each( string message )
		{
			StartNew();
			foreach( Behaviour b in Stepping() )
			{
				if( b )
				{
					Call( b, message );
				}
			}
		}

		// One frame of the player loop, at a fixed 0.02 s.
		public static void Step()
		{
			Wake( LiveComponents() );
			Each( "FixedUpdate" );
			StartNew();
			Physics2D.Simulate( Time.deltaTime );
			Time.time += Time.deltaTime;
			foreach( var due in invokes.Where( i => i.time <= Time.time ).ToArray() )
			{
				invokes.Remove( due );
				if( due.target )
				{
					Call( due.target, due.method );
				}
			}
			Each( "Update" );
			Each( "LateUpdate" );
			Input.EndStep();
		}

		// Destroys every object, as loading another scene does; assets and settings stay.
		public static void UnloadScene()
		{
			foreach( GameObject go in objects.Where( o => o.transform.parent == null ).ToArray() )
			{
				Object.Destroy( go );
			}
			objects.Clear();
			invokes.Clear();
		}

		// Destroys everything, for the next test.
		public static void Reset()
		{
			UnloadScene();
			resources.Clear();
			UnityEditor.AssetDatabase.assets.Clear();
			UnityEditor.EditorUtility.Reset();
			PlayerPrefs.ints.Clear();
			Input.Reset();
			Random.Reset();
			Time.time = 0f;
			Application.platform = RuntimePlatform.LinuxPlayer;
			Application.isEditor = false;
			Physics2D.queriesHitTriggers = true;
		}
	}
}
