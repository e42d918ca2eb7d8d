/*
 * Checks an AI car that replays a recorded run of the Truck in the demo level: the car's motion
 * and line crossing, how it and the player are ranked, and the shadow, dust and sparks it shows.
 * Each test writes one run, has the run asset manager rescan its folder and reloads the level, so
 * the AI car comes from that run alone. The test then steps the engine and reads private state
 * through Get.
 */
using UnityEngine;
using Xunit;

public class AITests : Level
{
	// Reloads the level with one run of the Truck in the database, crossing the line at crossTime.
	static AICar RaceAgainstRun( float crossTime, System.Action<RunAsset> edit = null )
	{
		RunAsset run = RunTests.MakeRun( "Hills", "Truck", crossTime, 30 );
		// The edit comes before the rescan and reload, so the AI car built on reload replays the
		// edited run.
		edit?.Invoke( run );
		AdvancedInspector.InspectorButtons.Press( RunAssetManager.GetAsset(), "ScanFolderList" );
		Reload();
		return GenericCollection<AICar>.GetSingleItem();
	}

	[Fact]
	public void AnAICarReplaysItsRunAndCrossingTheLineRanksBeforePosition()
	{
		AICar ai = RaceAgainstRun( 2f );
		Assert.Equal( "Truck", ai.name );
		Assert.Null( ai.GetComponent<PlayerCar>() );
		Input.SetKey( KeyCode.UpArrow, true );
		ToInPlay();
		Steps( 99 );
		Assert.Equal( BaseCar.State.InPlay, ai.state );
		Steps( 2 );
		Assert.Equal( BaseCar.State.CrossedLine, ai.state );
		Assert.Equal( 10f * Get<float>( ai, "runTime" ), ai.transform.position.x, 2 );
		PositionMarker marker = ai.GetComponentInChildren<PositionMarker>( true );
		Assert.Equal( ai.transform.position + new Vector3( 0f, 3f, 0f ), marker.transform.position );
		// The up arrow, held since before ToInPlay, drives the player until it is 5 units past the
		// AI car. The AI car still takes place 0 because it crossed the line first.
		StepUntil( () => Car.transform.position.x > ai.transform.position.x + 5f );
		Assert.Equal( 0, Get<int>( marker, "currentPlace" ) );
		Assert.Equal( 1, Car.currentPlace );
		StepUntil( () => ai.state == BaseCar.State.Finished );
		Assert.Equal( 145f, ai.transform.position.x, 2 );
	}

	[Fact]
	public void CarsThatHaveNotCrossedRankByDistance()
	{
		AICar ai = RaceAgainstRun( 99f );
		ToInPlay();
		Steps( 20 );
		Assert.Equal( 1, Car.currentPlace );
		// With the crossing at 99 s the AI car never crosses here, so placing the player 3 units
		// ahead flips the ranking after a single step.
		Car.transform.position = ai.transform.position + new Vector3( 3f, 0f, 0f );
		EngineHost.Step();
		Assert.Equal( 0, Car.currentPlace );
		Assert.Equal( 1, Get<int>( ai.GetComponentInChildren<PositionMarker>( true ), "currentPlace" ) );
	}

	[Fact]
	public void AnAICarShowsItsRunsShadowDustAndSparksWhereTheRunRecordedThem()
	{
		AICar ai = RaceAgainstRun( 99f, run =>
		{
			// Both events carry their own positions, and the dust and sparks below are expected at
			// those positions, not at the car.
			run.AddEvent( new RunEvent( RunEvent.EventType.Land, 0.3f, 0, 0.5f, "" ) { pos = new Vector3( 3f, 0f, 0f ) } );
			run.AddEvent( new RunEvent( RunEvent.EventType.Scrape, 0.5f, 0, 0f, "" ) { pos = new Vector3( 5f, 0f, 0f ) } );
		} );
		Assert.False( ai.GetComponent<CarAttachments>().recordingIcon.activeSelf );
		ToInPlay();
		Steps( 40 );
		Vector3[] shadow = ai.GetComponentInChildren<LineRenderer>().positions;
		Assert.Equal( ai.transform.position.x - 1f, shadow[ 0 ].x, 3 );
		Assert.Equal( ai.transform.position.x + 1f, shadow[ 4 ].x, 3 );
		ParticleSystem[] effects = Object.FindObjectsOfType<ParticleSystem>();
		Assert.Contains( effects, p => p.transform.parent.name == "Dust(Clone)" && p.transform.position == new Vector3( 3f, 0f, 0f ) && p.emissionRate == 260f );
		Assert.Contains( effects, p => p.transform.parent.name == "Sparks(Clone)" && p.transform.position == new Vector3( 5f, 0f, 0f ) );
	}
}
