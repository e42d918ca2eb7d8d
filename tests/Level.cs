using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

// Each test starts from a fresh engine with the example's demo level loaded.
public abstract class Level
{
	protected Level()
	{
		EngineHost.Reset();
		GameVars.recordRun = false;
		GameVars.doAIGenerator = false;
		GameVars.usingTiltControls = false;
		GameVars.playerCarIndex = 0;
		DemoLevel.RegisterAssets();
		DemoLevel.Build( DemoLevel.levelNames[ 0 ] );
		EngineHost.Step();
	}

	protected static PlayerCar Car { get { return GenericCollection<PlayerCar>.GetSingleItem(); } }

	protected static void Steps( int n )
	{
		for( int i = 0; i < n; i++ )
		{
			EngineHost.Step();
		}
	}

	protected static T Get<T>( object target, string field )
	{
		return (T)target.GetType().GetField( field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public ).GetValue( target );
	}
}
