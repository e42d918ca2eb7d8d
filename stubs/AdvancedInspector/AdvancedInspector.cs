// Stand-in for the AdvancedInspector editor extension, not the extension itself: its attributes, and what its inspector does with a button.
using System;
using System.Reflection;

namespace AdvancedInspector
{
	public enum HelpType
	{
		None,
		Info,
		Warning,
		Error
	}

	public enum HelpPosition
	{
		BelowMember,
		AboveMember
	}

	public delegate void GenericEventHandler();

	public interface IDataChanged
	{
		event GenericEventHandler OnDataChanged;
		void DataChanged();
	}

	public class HelpItem
	{
		public string message;

		public HelpItem( HelpType type, string message )
		{
			this.message = message;
		}
	}

	// A member shown in the inspector; a method is a button, shown while the named bool method says so.
	public class InspectAttribute : Attribute
	{
		public string condition;

		public InspectAttribute( string condition = null ) { this.condition = condition; }
	}

	public class ReadOnlyAttribute : Attribute { }

	public class GroupAttribute : Attribute
	{
		public GroupAttribute( string name ) { }
	}

	public class DescriptorAttribute : Attribute
	{
		public DescriptorAttribute( float r, float g, float b ) { }
	}

	// A fixed text, or the name of a method that gives a HelpItem.
	public class HelpAttribute : Attribute
	{
		public string text;
		public string method;

		public HelpAttribute( string method ) { this.method = method; }
		public HelpAttribute( HelpType type, HelpPosition position, string text ) { this.text = text; }
	}

	// What the inspector does with a button: press it, and read the help text shown under it.
	public static class InspectorButtons
	{
		const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		public static bool IsShown( object target, string method )
		{
			string condition = target.GetType().GetMethod( method, All ).GetCustomAttribute<InspectAttribute>().condition;
			return condition == null || (bool)target.GetType().GetMethod( condition, All ).Invoke( target, null );
		}

		public static void Press( object target, string method )
		{
			if( !IsShown( target, method ) )
			{
				throw new InvalidOperationException( method + " is not shown" );
			}
			target.GetType().GetMethod( method, All ).Invoke( target, null );
		}

		// The value an [Inspect] field shows.
		public static object Shown( object target, string field )
		{
			return target.GetType().GetField( field, All ).GetValue( target );
		}

		public static string HelpText( object target, string method )
		{
			HelpAttribute help = target.GetType().GetMethod( method, All ).GetCustomAttribute<HelpAttribute>();
			if( help == null )
			{
				return "";
			}
			return help.method == null ? help.text : ( (HelpItem)target.GetType().GetMethod( help.method, All ).Invoke( target, null ) ).message;
		}
	}
}
