/*
 * Runs the demo end to end. It registers the assets and races the first level with Up held,
 * printing state and place changes. It then records AI-generated runs for three of the four level
 * and car pairs. Next it presses the runs database's inspector buttons to analyse, rate and crunch
 * those runs, and finally races the first level again against them. Race is the driver each stage
 * reuses: it clears the scene, rebuilds the level and steps the engine up to 3000 times. The exit
 * code is 1 if the first or the last race ends without the player's car finishing, and 0
 * otherwise.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using UnityEngine;
using UnityEngine.UI;

// The example: does the engine's part, loading the demo level and stepping it.
public static class Program
{
	// Loads the level with the given car and steps it, Up held, until the player's car is Finished.
	public static PlayerCar Race( string levelName, int carIndex, bool printStates )
	{
		// Clears the previous race's scene so each race starts from a newly built level.
		EngineHost.UnloadScene();
		// The level controller's Start reads this index to choose the player's car prefab.
		GameVars.playerCarIndex = carIndex;
		DemoLevel.Build( levelName );
		Input.SetKey( KeyCode.UpArrow, true );
		// Starts as Finished so the first step prints the car's state, unless that state is
		// already Finished.
		BaseCar.State lastState = BaseCar.State.Finished;
		string lastPlaces = "";
		// If the car hasn't finished after 3000 steps, the loop ends and the method returns null.
		for( int step = 0; step < 3000; step++ )
		{
			EngineHost.Step();
			PlayerCar car = GenericCollection<PlayerCar>.GetSingleItem();
			if( printStates && car.state != lastState )
			{
				lastState = car.state;
				Console.WriteLine( "step " + step + ": " + car.name + " " + car.state + " at " + car.transform.position );
			}
			// Lists each car whose position marker object is active, with its place; passing true
			// finds the marker even when it is inactive. The line is printed only when it changes
			// and is not empty.
			string places = string.Join( ", ", GenericCollection<BaseCar>.GetList().Where( c => c.GetComponentInChildren<PositionMarker>( true ).gameObject.activeSelf ).Select( c => ( c.isPlayer ? "player" : "AI " + c.name ) + " " + Place( c ) ) );
			if( places != lastPlaces && places != "" )
			{
				lastPlaces = places;
				Console.WriteLine( "step " + step + " places: " + places );
			}
			if( car.state == BaseCar.State.Finished )
			{
				return car;
			}
		}
		return null;
	}

	/// <summary>
	/// Reads PositionMarker's private currentPlace by reflection, searching inactive children too.
	/// The level controller gives each marker the car's index in its ranking, counting from 0, or
	/// -1 when only one car is present.
	/// </summary>
	static int Place( BaseCar car )
	{
		return (int)typeof( PositionMarker ).GetField( "currentPlace", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic ).GetValue( car.GetComponentInChildren<PositionMarker>( true ) );
	}

	public static int Main()
	{
		DemoLevel.RegisterAssets();
		PlayerCar car = Race( DemoLevel.levelNames[ 0 ], 0, true );
		if( car == null )
		{
			Console.WriteLine( "The car did not finish." );
			return 1;
		}
		Console.WriteLine( "HUD timer: " + HUDControllerScript.Script.levelTimerText.text );

		// The rain over the camera view, and the HUD's grid.
		RainHandler rain = UnityEngine.Object.FindObjectOfType<RainHandler>();
		Console.WriteLine( "rain: view from " + rain.bottomLeft + " to " + rain.topRight );
		AutoGridLayout grid = UnityEngine.Object.FindObjectOfType<AutoGridLayout>();
		// Runs the layout pass now so the grid is laid out before its cellSize is printed.
		LayoutRebuilder.ForceRebuildLayoutImmediate( grid.rectTransform );
		Console.WriteLine( "grid: " + grid.transform.childCount + " cells of " + grid.cellSize );

		// Recorded runs, driven by the AI generator: one per car and level, but the last pair.
		GameVars.recordRun = true;
		GameVars.doAIGenerator = true;
		foreach( string levelName in DemoLevel.levelNames )
		{
			for( int i = 0; i < DemoLevel.carNames.Length; i++ )
			{
				// Skips the second level with the second car, so that pair is the only one left
				// without a recorded run.
				if( levelName == DemoLevel.levelNames[ 1 ] && i == 1 )
				{
					continue;
				}
				RunAsset run = Race( levelName, i, false ).runAsset;
				Console.WriteLine( "recorded " + run.fileName + ": " + run.items.Count + " items, events " + string.Join( " ", run.events.Select( e => e.eventType ).Distinct() ) + ", time " + run.GetTotalTime() );
			}
		}
		GameVars.recordRun = false;
		GameVars.doAIGenerator = false;

		// The runs database, as a user of the inspector presses its buttons.
		RunAssetManager manager = RunAssetManager.GetAsset();
		Console.WriteLine( "SetLevelDifficulty shown before calculating: " + InspectorButtons.IsShown( manager, "SetLevelDifficulty" ) );
		// The buttons are pressed in this fixed order, and each one's help text is printed right
		// after its press.
		foreach( string button in new[] { "ScanFolderList", "AnalyseRuns", "ShowMissingRuns", "CalculateLevelDifficulty", "SetLevelDifficulty", "CreateCrunchedVersions", "AnalyseCrunchedRuns" } )
		{
			InspectorButtons.Press( manager, button );
			Console.WriteLine( "[" + button + "]\n" + InspectorButtons.HelpText( manager, button ) );
		}
		// SpawnAICars filters runs by these two times once maxLevelTime is above 0.
		foreach( LevelListAssetItem level in LevelListAsset.GetAsset().GetLevels() )
		{
			Console.WriteLine( level.levelName + " target times: " + level.minLevelTime.ToString( "0.00" ) + " to " + level.maxLevelTime.ToString( "0.00" ) );
		}
		manager.useCrunchedRuns = true;
		// Index 0 needs at least one run for the first level; both cars recorded one above.
		RunAsset crunched = manager.GetRunsByLevel( DemoLevel.levelNames[ 0 ] )[ 0 ];
		InspectorButtons.Press( crunched, "Stats" );
		foreach( string field in new[] { "itemsLength", "crunchedItemsLength", "itemsSize", "crunchedItemsSize", "aiTime" } )
		{
			Console.WriteLine( "Stats " + field + ": " + InspectorButtons.Shown( crunched, field ) );
		}

		// A race against the recorded runs.
		car = Race( DemoLevel.levelNames[ 0 ], 0, true );
		// Sorts by marker place in ascending order, so the car ranked 0 comes first.
		List<BaseCar> order = GenericCollection<BaseCar>.GetList().OrderBy( c => Place( c ) ).ToList();
		Console.WriteLine( "finishing order: " + string.Join( ", ", order.Select( c => c.isPlayer ? "player" : "AI " + c.name ) ) );
		foreach( AICar ai in GenericCollection<AICar>.GetList() )
		{
			// Points 0 and 4 are the outermost of the five shadow points; AI cars copy them from
			// their run item.
			Vector3[] shadow = ai.GetComponentInChildren<LineRenderer>().positions;
			Console.WriteLine( "AI " + ai.name + " at " + ai.transform.position + ", shadow from " + shadow[ 0 ] + " to " + shadow[ 4 ] );
		}
		// Counts particle systems by their parent's name: effect prefabs keep theirs on a child of
		// the effect root, the exhaust flame sits under Exhaust, and the rain's system is under
		// the level object.
		Console.WriteLine( "effects: " + string.Join( ", ", UnityEngine.Object.FindObjectsOfType<ParticleSystem>().GroupBy( p => p.transform.parent.name ).Select( g => g.Key + " " + g.Count() ) ) );
		return car == null ? 1 : 0;
	}
}
