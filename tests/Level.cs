/*
 * Base class for the tests. Each test starts from a reset engine with fixed game settings and the
 * demo assets, builds the first demo level and runs one step. Helpers step the engine a set number
 * of times or until a condition holds, press a key and read fields by reflection. Because the
 * engine state is static, tests run one at a time.
 */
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
		Reload();
	}

	protected static void Reload()
	{
		EngineHost.UnloadScene();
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

	protected static void StepUntil( System.Func<bool> done, int most = 1500 )
	{
		for( int i = 0; !done(); i++ )
		{
			// Fails the test once most steps have passed, 1500 by default, rather than looping
			// forever.
			Assert.True( i < most, "not reached within " + most + " steps" );
			EngineHost.Step();
		}
	}

	protected static void ToInPlay()
	{
		StepUntil( () => Car.state == BaseCar.State.InPlay );
	}

	protected static void Press( KeyCode key )
	{
		Input.SetKey( key, true );
		EngineHost.Step();
		Input.SetKey( key, false );
	}

	protected static T Get<T>( object target, string field )
	{
		return (T)target.GetType().GetField( field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public ).GetValue( target );
	}
}
