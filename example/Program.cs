using System;
using UnityEngine;

// The example: does the engine's part, loading the demo level and stepping it.
public static class Program
{
	public static int Main()
	{
		DemoLevel.RegisterAssets();
		DemoLevel.Build( DemoLevel.levelNames[ 0 ] );
		Input.SetKey( KeyCode.UpArrow, true );
		PlayerCar car = null;
		BaseCar.State lastState = BaseCar.State.Finished;
		for( int step = 0; step < 3000; step++ )
		{
			EngineHost.Step();
			car = GenericCollection<PlayerCar>.GetSingleItem();
			if( car.state != lastState )
			{
				lastState = car.state;
				Console.WriteLine( "step " + step + ": " + car.name + " " + car.state + " at " + car.transform.position );
			}
			if( car.state == BaseCar.State.Finished )
			{
				Console.WriteLine( "HUD timer: " + HUDControllerScript.Script.levelTimerText.text );
				return 0;
			}
		}
		Console.WriteLine( "The car did not finish." );
		return 1;
	}
}
