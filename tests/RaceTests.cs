/*
 * Race tests for the player car, built on the shared level fixture. Each test sets key, touch or
 * tilt input, advances the simulation with Steps, StepUntil or EngineHost.Step, and then asserts
 * the car's state, speed, rigidbody values, sounds or HUD. Some tests first add a terrain patch or
 * a death trigger to the scene, or change a car stat. The last test reloads the level for each
 * drop height it tries, so each height starts from a fresh scene.
 */
using AdvancedInspector;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class RaceTests : Level
{
	static float Stat( string name ) { return Car.carProperties.GetStat( name, 0 ); }

	[Fact]
	public void UpDrivesTheCarFromTheLightsToFinished()
	{
		// A flat terrain edge from x 5 to x 15 at ground height, which the car drives onto and
		// then off again.
		GameObject patch = new GameObject( "Patch" );
		patch.layer = LayerMask.NameToLayer( "Terrain" );
		patch.AddComponent<EdgeCollider2D>().points = new[] { new Vector2( 5f, 0f ), new Vector2( 15f, 0f ) };
		Input.SetKey( KeyCode.UpArrow, true );
		// Holding Up through the start lights must neither change the state nor move the car from
		// x 0.
		Steps( 30 );
		Assert.Equal( BaseCar.State.WaitingToStart, Car.state );
		Assert.Equal( 0f, Car.transform.position.x, 2 );
		// Leaving the patch onto the road that it lies on keeps both wheels on the floor.
		StepUntil( () => Car.transform.position.x > 20f );
		Assert.True( Get<PlayerCarWheel>( Car, "wheelBack" ).IsOnFloor() && Get<PlayerCarWheel>( Car, "wheelFront" ).IsOnFloor() );
		StepUntil( () => Car.state == BaseCar.State.CrossedLine );
		// The car crosses the line somewhere at or beyond x 120.
		Assert.True( Car.transform.position.x >= 120f );
		// For 98 steps after crossing the car stays CrossedLine, and it must reach Finished within
		// the next 4 steps.
		Steps( 98 );
		Assert.Equal( BaseCar.State.CrossedLine, Car.state );
		StepUntil( () => Car.state == BaseCar.State.Finished, 4 );
		Assert.Matches( @"^0:0\d\.\d$", HUDControllerScript.Script.levelTimerText.text );
		Assert.False( Car.GetComponentInChildren<PositionMarker>( true ).gameObject.activeSelf );
	}

	[Fact]
	public void SpeedIsCappedAtTopSpeedRaisedByTurbo()
	{
		// Overwrites the first TopSpeed value so that the expected speed window below is 7.5 to
		// 8.3.
		Car.carProperties.stats.Find( s => s.name == "TopSpeed" ).values[ 0 ] = 8f;
		Input.SetKey( KeyCode.UpArrow, true );
		ToInPlay();
		Steps( 100 );
		Assert.InRange( Car.GetSpeed(), 7.5f, 8.3f );
		// At top speed the engine pitch must sit between 1.2 and 1.3.
		Assert.InRange( Car.soundHolder.engine.GetComponent<AudioSource>().pitch, 1.2f, 1.3f );
		for( int i = 0; i < 60; i++ )
		{
			// The multiplier is applied again before each of the 60 steps. The upper bound is 8 +
			// 5 × TurboTopSpeed, plus 0.3 of slack.
			Car.stuntController.turboMultiplier = 5f;
			EngineHost.Step();
		}
		Assert.InRange( Car.GetSpeed(), 8.5f, 8f + 5f * Stat( "TurboTopSpeed" ) + 0.3f );
		Input.SetKey( KeyCode.UpArrow, false );
		Input.SetKey( KeyCode.DownArrow, true );
		float speed = Car.GetSpeed();
		Steps( 10 );
		// Ten steps on Down must take more than 1 off the speed, and must also light the brake
		// lights and play the brake sound.
		Assert.True( Car.GetSpeed() < speed - 1f );
		Assert.True( Car.GetComponent<CarBrakelightController>().isVisible );
		Assert.True( Car.soundHolder.brake.externalVolume > 0f );
	}

	[Fact]
	public void CollectBoostPushesAlongTheMotionOrTheGivenAngle()
	{
		ToInPlay();
		Car.CollectBoost( 10f );
		// A boost at rest adds nothing, because it follows the direction of motion. At 2 units/s
		// along x, an impulse of 7 adds 7/mass to x.
		Assert.Equal( 0f, Car.GetSpeed(), 3 );
		Car.rigidBody.velocity = new Vector2( 2f, 0f );
		Car.CollectBoost( 7f );
		Assert.Equal( 2f + 7f / Car.rigidBody.mass, Car.rigidBody.velocity.x, 3 );
		// With a 90 degree rotation given, the whole impulse goes into y.
		Car.CollectBoost( Quaternion.Euler( 0f, 0f, 90f ), 7f );
		Assert.Equal( 7f / Car.rigidBody.mass, Car.rigidBody.velocity.y, 3 );
	}

	[Fact]
	public void JumpOnlyNearTheFloorAndASecondAfterTheLastOneAndFallingIsCapped()
	{
		ToInPlay();
		float vy = Car.rigidBody.velocity.y;
		Press( KeyCode.Space );
		Assert.True( Car.rigidBody.velocity.y > vy + 3f );
		Steps( 4 );
		vy = Car.rigidBody.velocity.y;
		// A second press 4 steps after the jump is ignored, so the velocity keeps falling.
		Press( KeyCode.Space );
		Assert.True( Car.rigidBody.velocity.y < vy );
		Steps( 46 );
		// After 50 steps the car is airborne, and a press in the air is ignored too.
		Assert.False( Car.IsAnyWheelTouchingFloor() );
		vy = Car.rigidBody.velocity.y;
		Press( KeyCode.Space );
		Assert.True( Car.rigidBody.velocity.y < vy );
		// A drop from 300 lasting 300 steps must end near the fall cap, between −30.5 and −25.
		Car.transform.position = new Vector3( 5f, 300f, 0f );
		Steps( 300 );
		Assert.InRange( Car.rigidBody.velocity.y, -30.5f, -25f );
	}

	[Fact]
	public void LeftAndRightSpinInTheAirUpToTheCapAndLiftAWheelieOnTheGround()
	{
		ToInPlay();
		Car.transform.position = new Vector3( 5f, 50f, 0f );
		Steps( 2 );
		// One step must cut a spin of 1000 down to at most SpinMaxSpeed, but not below 300.
		Car.rigidBody.angularVelocity = 1000f;
		EngineHost.Step();
		Assert.InRange( Car.rigidBody.angularVelocity, 300f, Stat( "SpinMaxSpeed" ) );
		Car.rigidBody.angularVelocity = 0f;
		// In the air, Right spins the car clockwise, which gives a negative angular velocity.
		Input.SetKey( KeyCode.RightArrow, true );
		Steps( 5 );
		Assert.True( Car.rigidBody.angularVelocity < -10f );
		Input.SetKey( KeyCode.RightArrow, false );
		Car.transform.position = new Vector3( 5f, 1f, 0f );
		Car.transform.rotation = Quaternion.identity;
		Car.rigidBody.angularVelocity = 0f;
		Car.rigidBody.velocity = Vector2.zero;
		Steps( 10 );
		Input.SetKey( KeyCode.LeftArrow, true );
		Steps( 20 );
		// On the ground, Left lifts the car 5 to 31 degrees within 20 steps.
		Assert.InRange( Car.rigidBody.rotation, 5f, 31f );
		// On flat ground the target is the wheelie angle; a step past the turn's bound ends on it.
		float target = Car.carProperties.rearWheelieAngle;
		Car.rigidBody.rotation = target - 91f;
		EngineHost.Step();
		Assert.InRange( Car.rigidBody.rotation, target - 3f, target + 3f );
	}

	[Fact]
	public void UpsideDownTheButtonCountsDownAndTheCarResetsToTheLastCheckpoint()
	{
		Input.SetKey( KeyCode.UpArrow, true );
		// Driving past x 10 before the flip lets the test check that the reset returns the car to
		// x 0, not to where it flipped.
		StepUntil( () => Car.transform.position.x > 10f );
		Input.SetKey( KeyCode.UpArrow, false );
		UI_ButtonRestartAtCheckpoint button = HUDControllerScript.Script.restartAtCheckpointButton;
		for( int pass = 0; pass < 2; pass++ )
		{
			Car.transform.position = new Vector3( 15f, 3f, 0f );
			Car.transform.rotation = Quaternion.Euler( 0f, 0f, 180f );
			// After 120 upside-down steps the car is still InPlay, and the button shows a
			// countdown of 3.
			Steps( 120 );
			Assert.Equal( BaseCar.State.InPlay, Car.state );
			Assert.True( button.gameObject.activeSelf );
			Assert.Equal( "3", Get<UnityEngine.UI.Text>( button, "text" ).text );
			// The first pass clicks the button and the second waits. Both must reach Resetting
			// within 160 steps and end at x 0, upright.
			if( pass == 0 )
			{
				Get<UnityEngine.UI.Button>( button, "button" ).onClick.Invoke();
			}
			StepUntil( () => Car.state == BaseCar.State.Resetting, 160 );
			StepUntil( () => Car.state == BaseCar.State.InPlay, 30 );
			Assert.Equal( 0f, Car.transform.position.x, 2 );
			Assert.Equal( 0f, Car.rigidBody.rotation, 2 );
		}
	}

	[Fact]
	public void ADeathTriggerResetsTheCarAtOnce()
	{
		GameObject death = new GameObject( "Death" );
		death.tag = "DeathObj";
		EdgeCollider2D edge = death.AddComponent<EdgeCollider2D>();
		edge.isTrigger = true;
		// A vertical trigger at x 20 from y 0 to 5, which the car must hit while driving.
		edge.points = new[] { new Vector2( 20f, 0f ), new Vector2( 20f, 5f ) };
		Input.SetKey( KeyCode.UpArrow, true );
		StepUntil( () => Car.transform.position.x > 18f );
		// Within 20 steps of passing x 18 the car is back near x 0 and already InPlay.
		StepUntil( () => Car.transform.position.x < 1f, 20 );
		Assert.Equal( BaseCar.State.InPlay, Car.state );
	}

	[Fact]
	public void OnATouchscreenButtonsAndTiltDriveTheCarAndShiftF1TogglesTheHud()
	{
		Press( KeyCode.LeftShift );
		Input.SetKey( KeyCode.LeftShift, true );
		Press( KeyCode.F1 );
		Assert.False( Get<GameObject>( HUDControllerScript.Script, "visibleRoot" ).activeSelf );
		// On Android with tilt on, the Up key alone must leave the car still. The on-screen button
		// drives it instead, and a sideways tilt of 0.5 spins it clockwise in the air.
		Application.platform = RuntimePlatform.Android;
		GameVars.usingTiltControls = true;
		ButtonCarControl up = new GameObject( "Up" ).AddComponent<ButtonCarControl>();
		ToInPlay();
		Input.SetKey( KeyCode.UpArrow, true );
		Steps( 20 );
		Assert.Equal( 0f, Car.GetSpeed(), 1 );
		up.OnPointerDown( new PointerEventData() );
		Steps( 20 );
		Assert.True( Car.GetSpeed() > 2f );
		up.OnPointerUp( new PointerEventData() );
		Car.transform.position = new Vector3( 5f, 50f, 0f );
		Input.acceleration = new Vector3( 0.5f, 0f, 0f );
		Steps( 5 );
		Assert.True( Car.rigidBody.angularVelocity < -10f );
	}

	[Fact]
	public void ACarFallingFasterThanAWheelsRadiusAStepLandsOnTheGround()
	{
		// Each drop height is run on a freshly reloaded level. The car must come to rest at y 1
		// with a wheel on the floor instead of passing through the ground.
		foreach( float height in new[] { 60.3f, 60.6f, 60.9f } )
		{
			Reload();
			ToInPlay();
			Car.transform.position = new Vector3( 10f, height, 0f );
			Steps( 250 );
			Assert.Equal( 1f, Car.transform.position.y, 2 );
			Assert.True( Car.IsAnyWheelTouchingFloor() );
		}
	}
}
