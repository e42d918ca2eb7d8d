using UnityEngine;
using Xunit;

public class RaceTests : Level
{
	[Fact]
	public void UpDrivesTheCarFromTheLightsToFinished()
	{
		Input.SetKey( KeyCode.UpArrow, true );
		Steps( 30 );
		Assert.Equal( BaseCar.State.WaitingToStart, Car.state );
		int steps = 0;
		while( Car.state != BaseCar.State.Finished && steps++ < 1500 )
		{
			EngineHost.Step();
		}
		Assert.Equal( BaseCar.State.Finished, Car.state );
		Assert.Matches( @"^0:0\d\.\d$", HUDControllerScript.Script.levelTimerText.text );
		Assert.True( Car.transform.position.x > 120f );
	}
}
