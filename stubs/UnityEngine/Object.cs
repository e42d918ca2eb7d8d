// Stand-in for the Unity engine, not the engine itself: objects, components, transforms and prefab copies, only as far as this project calls them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool( Object o )
		{
			return !ReferenceEquals( o, null ) && !o.destroyed;
		}

		public static bool operator ==( Object a, Object b )
		{
			if( !a || !b )
			{
				return !a && !b;
			}
			return ReferenceEquals( a, b );
		}

		public static bool operator !=( Object a, Object b )
		{
			return !( a == b );
		}

		/// <summary>
		/// The copy has no parent and takes the original's local position and rotation as its world
		/// ones, unlike Unity, which keeps the original's world placement.
		/// </summary>
		public static T Instantiate<T>( T original ) where T : Object
		{
			return (T)Serialization.Clone( original, null, Quaternion.identity );
		}

		public static T Instantiate<T>( T original, Vector3 position, Quaternion rotation ) where T : Object
		{
			return (T)Serialization.Clone( original, position, rotation );
		}

		/// <summary>
		/// Destruction takes effect at once here, children and components included, unlike Unity,
		/// which defers Destroy until the end of the current frame.
		/// </summary>
		public static void Destroy( Object o )
		{
			if( !o )
			{
				return;
			}
			o.destroyed = true;
			if( o is GameObject go )
			{
				foreach( Transform child in go.transform.children.ToArray() )
				{
					Destroy( child.gameObject );
				}
				foreach( Component c in go.components.ToArray() )
				{
					Destroy( c );
				}
				go.transform.SetParent( null );
				EngineHost.objects.Remove( go );
			}
			else if( o is Component c )
			{
				c.gameObject.components.Remove( c );
				if( c.awoken )
				{
					EngineHost.Call( c, "OnDestroy" );
				}
			}
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType( typeof( T ) );
		}

		public static Object FindObjectOfType( Type type )
		{
			return EngineHost.LiveComponents().FirstOrDefault( c => type.IsInstanceOfType( c ) );
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			return EngineHost.LiveComponents().OfType<T>().ToArray();
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPrefab;
		bool active = true;
		public int layer;
		public string tag = "Untagged";

		public Transform transform { get; private set; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && ( transform.parent == null || transform.parent.gameObject.activeInHierarchy ); } }

		public GameObject( string name = "New Game Object", params Type[] types )
		{
			this.name = name;
			transform = types.Contains( typeof( RectTransform ) ) ? new RectTransform() : new Transform();
			transform.gameObject = this;
			components.Add( transform );
			EngineHost.objects.Add( this );
			foreach( Type t in types.Where( t => t != typeof( RectTransform ) ) )
			{
				AddComponent( t );
			}
		}

		/// <summary>
		/// Only sets the flag, and no OnEnable or OnDisable is sent, unlike Unity.
		/// </summary>
		public void SetActive( bool value )
		{
			active = value;
		}

		/// <summary>
		/// A tag that is not defined just compares unequal here, unlike Unity, which reports an
		/// error for it.
		/// </summary>
		public bool CompareTag( string t )
		{
			return tag == t;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent( typeof( T ) );
		}

		/// <summary>
		/// No Awake runs inside this call, unlike Unity, which calls Awake during AddComponent on
		/// an active object.
		/// </summary>
		public Component AddComponent( Type type )
		{
			Component c = (Component)Activator.CreateInstance( type );
			c.gameObject = this;
			Serialization.FillEmpty( c );
			components.Add( c );
			return c;
		}

		public T GetComponent<T>()
		{
			return GetComponents<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>()
		{
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>( bool includeInactive = false )
		{
			return GetComponentsInChildren<T>( includeInactive ).FirstOrDefault();
		}

		// Without includeInactive, objects that are not active in the hierarchy are left out.
		public T[] GetComponentsInChildren<T>( bool includeInactive = false )
		{
			if( !includeInactive && !activeInHierarchy )
			{
				return new T[ 0 ];
			}
			return GetComponents<T>().Concat( transform.children.SelectMany( c => c.gameObject.GetComponentsInChildren<T>( includeInactive ) ) ).ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for( Transform t = transform; t != null; t = t.parent )
			{
				T found = t.gameObject.GetComponent<T>();
				if( found != null )
				{
					return found;
				}
			}
			return default( T );
		}

		public void SendMessage( string methodName, object value = null )
		{
			foreach( Component c in components.ToArray() )
			{
				EngineHost.Call( c, methodName, value );
			}
		}
	}

	public class Component : Object
	{
		internal bool awoken;
		internal bool started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public bool CompareTag( string t ) { return gameObject.CompareTag( t ); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>( bool includeInactive = false ) { return gameObject.GetComponentInChildren<T>( includeInactive ); }
		public T[] GetComponentsInChildren<T>( bool includeInactive = false ) { return gameObject.GetComponentsInChildren<T>( includeInactive ); }
		public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke( string methodName, float time )
		{
			EngineHost.invokes.Add( ( this, methodName, Time.time + time ) );
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			return (T)CreateInstance( typeof( T ) );
		}

		/// <summary>
		/// No Awake or OnEnable runs here, unlike Unity's CreateInstance.
		/// </summary>
		public static ScriptableObject CreateInstance( Type type )
		{
			ScriptableObject o = (ScriptableObject)Activator.CreateInstance( type );
			Serialization.FillEmpty( o );
			return o;
		}
	}

	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent { get { return parentTransform; } }
		public int childCount { get { return children.Count; } }

		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint( localPosition ); }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse( parentTransform.rotation ) * ( value - parentTransform.position ); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse( parentTransform.rotation ) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } }

		public Vector3 TransformPoint( Vector3 p ) { return position + rotation * p; }

		public void SetParent( Transform p, bool worldPositionStays = true )
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			parentTransform?.children.Remove( this );
			parentTransform = p;
			p?.children.Add( this );
			if( worldPositionStays )
			{
				position = pos;
				rotation = rot;
			}
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta;
		/// <summary>
		/// Assumes a centred pivot and takes sizeDelta as the full size. In Unity the rect follows
		/// the pivot, and sizeDelta equals the size only when the anchors meet.
		/// </summary>
		public Rect rect { get { return new Rect( -sizeDelta.x * 0.5f, -sizeDelta.y * 0.5f, sizeDelta.x, sizeDelta.y ); } }
	}

	// What the editor stores of an object: its public and [SerializeField] fields. Copies and new objects follow it.
	static class Serialization
	{
		static readonly object Skip = new object();

		static IEnumerable<FieldInfo> Fields( Type t )
		{
			for( ; t != typeof( Object ) && t != typeof( object ); t = t.BaseType )
			{
				foreach( FieldInfo f in t.GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly ) )
				{
					if( ( f.IsPublic || f.IsDefined( typeof( SerializeField ) ) ) && !f.IsNotSerialized && !f.IsInitOnly && !typeof( Delegate ).IsAssignableFrom( f.FieldType ) )
					{
						yield return f;
					}
				}
			}
		}

		static bool IsDataClass( Type t )
		{
			return t.IsClass && t.IsSerializable && !typeof( Object ).IsAssignableFrom( t ) && !t.FullName.StartsWith( "System." );
		}

		// A serialized list, array, curve or data class is never null, as in the editor.
		internal static void FillEmpty( object o )
		{
			foreach( FieldInfo f in Fields( o.GetType() ) )
			{
				Type t = f.FieldType;
				if( f.GetValue( o ) != null )
				{
					continue;
				}
				if( t.IsArray )
				{
					f.SetValue( o, Array.CreateInstance( t.GetElementType(), 0 ) );
				}
				else if( typeof( IList ).IsAssignableFrom( t ) || t == typeof( AnimationCurve ) || ( IsDataClass( t ) && t != o.GetType() ) )
				{
					object value = Activator.CreateInstance( t );
					FillEmpty( value );
					f.SetValue( o, value );
				}
			}
		}

		static object Copy( object v, Dictionary<Object, Object> map )
		{
			Type t = v?.GetType();
			if( v == null || v is string || t.IsValueType )
			{
				return v;
			}
			if( v is Object o )
			{
				return map.TryGetValue( o, out Object mapped ) ? mapped : o;
			}
			if( v is IList list )
			{
				IList copy = t.IsArray ? Array.CreateInstance( t.GetElementType(), list.Count ) : (IList)Activator.CreateInstance( t );
				for( int i = 0; i < list.Count; i++ )
				{
					if( t.IsArray )
					{
						copy[ i ] = Copy( list[ i ], map );
					}
					else
					{
						copy.Add( Copy( list[ i ], map ) );
					}
				}
				return copy;
			}
			if( IsDataClass( t ) )
			{
				object copy = Activator.CreateInstance( t );
				CopyFields( v, copy, map );
				return copy;
			}
			return Skip;
		}

		static void CopyFields( object from, object to, Dictionary<Object, Object> map )
		{
			foreach( FieldInfo f in Fields( from.GetType() ) )
			{
				object value = Copy( f.GetValue( from ), map );
				if( value != Skip )
				{
					f.SetValue( to, value );
				}
			}
		}

		static GameObject CloneTree( GameObject src, Dictionary<Object, Object> map )
		{
			GameObject go = new GameObject( src.name, src.transform is RectTransform ? new[] { typeof( RectTransform ) } : Type.EmptyTypes );
			go.layer = src.layer;
			go.tag = src.tag;
			go.SetActive( src.activeSelf );
			map[ src ] = go;
			map[ src.transform ] = go.transform;
			foreach( Component c in src.components.Where( c => !( c is Transform ) ) )
			{
				map[ c ] = go.AddComponent( c.GetType() );
			}
			foreach( Transform child in src.transform.children )
			{
				CloneTree( child.gameObject, map ).transform.SetParent( go.transform, false );
			}
			return go;
		}

		// Copies the whole hierarchy; references to its own parts point at the copies, others stay.
		internal static Object Clone( Object original, Vector3? position, Quaternion rotation )
		{
			GameObject src = original as GameObject ?? ( (Component)original ).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneTree( src, map );
			foreach( KeyValuePair<Object, Object> pair in map.Where( p => p.Key is Component ) )
			{
				CopyFields( pair.Key, pair.Value, map );
			}
			copy.name = src.name + "(Clone)";
			if( position.HasValue )
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation;
			}
			EngineHost.Wake( copy.GetComponentsInChildren<Component>() );
			return map[ original ];
		}
	}
}
