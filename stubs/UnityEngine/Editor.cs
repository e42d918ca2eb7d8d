// Stand-in for the Unity editor, not the editor itself: an asset database kept in memory by "Assets/..." path.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEditor
{
	public static class AssetDatabase
	{
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static void CreateAsset( Object asset, string path )
		{
			asset.name = System.IO.Path.GetFileNameWithoutExtension( path );
			assets[ path ] = asset;
		}

		// The path stands for the GUID.
		public static string[] FindAssets( string filter, string[] searchInFolders )
		{
			string type = filter.Replace( "t:", "" );
			// Only a "t:" type filter is understood here, matched by exact class name; Unity's
			// filter also searches asset names and labels.
			return assets.Where( a => a.Value.GetType().Name == type && searchInFolders.Any( f => a.Key.StartsWith( f.TrimEnd( '/' ) + "/" ) ) ).Select( a => a.Key ).OrderBy( p => p ).ToArray();
		}

		public static string GUIDToAssetPath( string guid ) { return guid; }

		public static T LoadAssetAtPath<T>( string path ) where T : Object
		{
			return assets.TryGetValue( path, out Object o ) ? o as T : null;
		}
	}

	public static class EditorUtility
	{
		static readonly HashSet<Object> dirty = new HashSet<Object>();

		public static void SetDirty( Object target ) { dirty.Add( target ); }
		public static bool IsDirty( Object target ) { return dirty.Contains( target ); }
		internal static void Reset() { dirty.Clear(); }
	}

	public static class Handles
	{
		public static void Label( Vector3 position, string text ) { }
	}
}
