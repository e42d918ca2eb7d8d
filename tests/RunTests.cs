/*
 * Tests of recorded runs. They cover recording a run during play and saving it, the
 * RunAssetManager inspector buttons that scan, analyse, crunch and clear stored runs and set level
 * difficulty, and RunAsset playback. MakeRun writes a synthetic run asset into the uncrunched runs
 * folder; several tests then scan that folder through the manager or play the run back directly.
 */
using System.Collections.Generic;
using System.Linq;
using AdvancedInspector;
using UnityEditor;
using UnityEngine;
using Xunit;

public class RunTests : Level
{
	// A run whose car moves 10 units a second, sampled every 0.5 s, its shadow a unit either side, crossing the line at crossTime.
	public static RunAsset MakeRun( string levelName, string carName, float crossTime, int items = 12 )
	{
		RunAsset run = ScriptableObject.CreateInstance<RunAsset>();
		run.Init( carName, levelName );
		for( int i = 0; i < items; i++ )
		{
			// Item i is at time 0.5·i and x = 5·i, so 12 items span times 0 to 5.5 and x 0 to 55.
			run.AddItem( new RunItem { time = i * 0.5f, position = new Vector3( i * 5f, 1f, 0f ), rotation = Quaternion.identity, wheel0_rotation = Quaternion.identity, wheel1_rotation = Quaternion.identity, shadowPos0 = new Vector3( i * 5f - 1f, 0f, 0f ), shadowPos4 = new Vector3( i * 5f + 1f, 0f, 0f ) } );
		}
		run.AddEvent( new RunEvent( RunEvent.EventType.CrossedLine, crossTime, 0, 0f, "" ) );
		AssetDatabase.CreateAsset( run, "Assets/Runs/Uncrunched/" + run.GetFileName() );
		return run;
	}

	[Fact]
	public void TheGeneratorDrivesARecordedRunThatIsSavedWhenFinished()
	{
		GameVars.recordRun = true;
		GameVars.doAIGenerator = true;
		Reload();
		HashSet<string> aiStates = new HashSet<string>();
		HashSet<bool> icon = new HashSet<bool>();
		float crossed = 0f;
		StepUntil( () =>
		{
			aiStates.Add( Get<object>( Car, "aiState" ).ToString() );
			icon.Add( Car.carAttachments.recordingIcon.activeSelf );
			// Remembers the last raceTime seen while InPlay, which the saved run's total time must
			// match within 0.03.
			crossed = Car.state == BaseCar.State.InPlay ? Car.raceTime : crossed;
			return Car.state == BaseCar.State.Finished;
		} );
		RunAsset run = AssetDatabase.LoadAssetAtPath<RunAsset>( "Assets/Runs/Uncrunched/" + Car.runAsset.GetFileName() );
		// Loading the saved asset from the file name yields the same object the car recorded into.
		Assert.Same( Car.runAsset, run );
		Assert.Equal( "Buggy", run.carName );
		Assert.True( run.items.Count > 400 );
		List<RunEvent.EventType> events = run.events.Select( e => e.eventType ).ToList();
		Assert.Contains( RunEvent.EventType.Start, events );
		Assert.Contains( RunEvent.EventType.Jump, events );
		Assert.Contains( RunEvent.EventType.Land, events );
		Assert.InRange( run.GetTotalTime(), crossed, crossed + 0.03f );
		// The AI may only pass through the three listed states, and the recording icon must be
		// seen both shown and hidden.
		Assert.Subset( aiStates, new HashSet<string> { "Driving", "InAir", "Landing" } );
		Assert.Equal( 2, icon.Count );
	}

	[Fact]
	public void AHardHitMakesSparksAndTheBrakeLightsAreRecorded()
	{
		GameVars.recordRun = true;
		Reload();
		Input.SetKey( KeyCode.UpArrow, true );
		ToInPlay();
		Input.SetKey( KeyCode.DownArrow, true );
		// Braking and then dropping the car upside down from y 20 must record a brake-light-on
		// event and a scrape near the ground, and play the scenery hit sound.
		Steps( 2 );
		Car.transform.position = new Vector3( 5f, 20f, 0f );
		Car.transform.rotation = Quaternion.Euler( 0f, 0f, 180f );
		Steps( 150 );
		List<RunEvent> events = Car.runAsset.events;
		Assert.Contains( events, e => e.eventType == RunEvent.EventType.BrakeLight && e.intVar == 1 );
		Assert.Contains( events, e => e.eventType == RunEvent.EventType.Scrape && e.pos.y < 0.5f );
		Assert.True( Car.soundHolder.hitScenery.GetComponent<AudioSource>().isPlaying );
	}

	[Fact]
	public void TheDatabaseAnalysesRunsListsMissingOnesAndSetsLevelDifficulty()
	{
		MakeRun( "Hills", "Buggy", 60f );
		MakeRun( "Hills", "Truck", 80f );
		MakeRun( "Canyon", "Buggy", 90f );
		RunAssetManager manager = RunAssetManager.GetAsset();
		// SetLevelDifficulty stays hidden until the analysis has run.
		Assert.False( InspectorButtons.IsShown( manager, "SetLevelDifficulty" ) );
		InspectorButtons.Press( manager, "ScanFolderList" );
		// Scanning twice still gives 2 Hills runs, so a rescan adds no duplicates.
		InspectorButtons.Press( manager, "ScanFolderList" );
		Assert.Equal( 2, manager.GetRunsByLevel( "Hills" ).Count );
		InspectorButtons.Press( manager, "AnalyseRuns" );
		// Hills has runs of 60 and 80, giving min 60, max 80 and average 70. Canyon has one run.
		Assert.StartsWith( "level1[Hills] [num:2] : min:60.0 max:80.0 average:70.0 \nlevel2[Canyon] [num:1]", InspectorButtons.HelpText( manager, "AnalyseRuns" ) );
		InspectorButtons.Press( manager, "ShowMissingRuns" );
		// Canyon is the only level whose Truck run is missing.
		Assert.Equal( "Canyon : Truck\n", InspectorButtons.HelpText( manager, "ShowMissingRuns" ) );
		InspectorButtons.Press( manager, "CalculateLevelDifficulty" );
		Assert.Contains( "level2\tdiff:1", InspectorButtons.HelpText( manager, "CalculateLevelDifficulty" ) );
		InspectorButtons.Press( manager, "SetLevelDifficulty" );
		List<LevelListAssetItem> levels = LevelListAsset.GetAsset().GetLevels();
		// Hills: difficulty 0 takes offset B (2) times 70/60 minutes; Canyon: difficulty 1 takes offset A (-2) times 1.5.
		Assert.Equal( 70f + 2f * 70f / 60f - 2f, levels[ 0 ].minLevelTime, 3 );
		Assert.Equal( 70f + 2f * 70f / 60f + 2f, levels[ 0 ].maxLevelTime, 3 );
		// Canyon: 90 − 2 × 1.5 = 87, and the lower bound is 2 below that, 85.
		Assert.Equal( 85f, levels[ 1 ].minLevelTime, 3 );
		Assert.Equal( 1f, levels[ 1 ].levelDifficulty, 3 );
		Assert.True( EditorUtility.IsDirty( LevelListAsset.GetAsset() ) );
		InspectorButtons.Press( manager, "ClearAssetList" );
		Assert.Empty( manager.GetRunsByLevel( "Hills" ) );
	}

	[Fact]
	public void CrunchingKeepsEveryNthItemAndTheLastAndReplacesTheRawRuns()
	{
		MakeRun( "Hills", "Buggy", 4f );
		RunAssetManager manager = RunAssetManager.GetAsset();
		InspectorButtons.Press( manager, "ScanFolderList" );
		InspectorButtons.Press( manager, "CreateCrunchedVersions" );
		Assert.True( EditorUtility.IsDirty( manager ) );
		Assert.Empty( manager.GetRunsByLevel( "Hills" ) );
		manager.useCrunchedRuns = true;
		RunAsset crunched = manager.GetRunsByLevel( "Hills" ).Single();
		Assert.Same( crunched, AssetDatabase.LoadAssetAtPath<RunAsset>( "Assets/Runs/Crunched/" + crunched.fileName ) );
		Assert.Empty( crunched.items );
		// Of times 0 to 5.5, crunching keeps every fifth item (0, 2.5, 5) and the last (5.5), and
		// leaves items empty.
		Assert.Equal( new[] { 0f, 2.5f, 5f, 5.5f }, crunched.crunchedItems.Select( i => i.time ) );
		crunched.StartRun();
		// 1.25 lies halfway between kept items at x 0 and x 25, which interpolates to 12.5.
		Assert.Equal( 12.5f, crunched.GetItemAtSeqential( 1.25f ).position.x, 3 );
		InspectorButtons.Press( manager, "AnalyseCrunchedRuns" );
		Assert.Contains( "MAX:\ntime: 5.5\nposX: 55\n", InspectorButtons.HelpText( manager, "AnalyseCrunchedRuns" ) );
		InspectorButtons.Press( manager, "ClearCrunchedAssetList" );
		Assert.Empty( manager.GetRunsByLevel( "Hills" ) );
	}

	[Fact]
	public void PlaybackInterpolatesSearchesOnlyForwardAndGivesEachEventOnce()
	{
		RunAsset run = MakeRun( "Hills.v2", "Big car", 3f );
		// The dot and space in the names become underscores, the parts are joined by double
		// underscores, and five numeric groups follow.
		Assert.Matches( @"^Hills_v2__Big_car__\d+-\d+-\d+-\d+-\d+\.asset$", run.GetFileName() );
		run.StartRun();
		// 0.7 lies 40% of the way from the item at 0.5 (x 5) to the one at 1.0 (x 10): 5 + 0.4 × 5
		// = 7.
		Assert.Equal( 7f, run.GetItemAtSeqential( 0.7f ).position.x, 3 );
		// Once playback has passed 0.7, an earlier time, like a time past the end, returns the
		// last item at x 55.
		Assert.Equal( 55f, run.GetItemAtSeqential( 0.2f ).position.x, 3 );
		Assert.Equal( 55f, run.GetItemAtSeqential( 99f ).position.x, 3 );
		Assert.Null( run.GetEventAt( 2.9f ) );
		Assert.Equal( RunEvent.EventType.CrossedLine, run.GetEventAt( 3f ).eventType );
		// The CrossedLine event is given once at 3 and not again at 4. A clone, or a run started
		// again, gives it anew.
		Assert.Null( run.GetEventAt( 4f ) );
		RunAsset clone = run.Clone();
		clone.StartRun();
		Assert.NotNull( clone.GetEventAt( 4f ) );
		Assert.Null( run.GetEventAt( 4f ) );
		run.StartRun();
		Assert.NotNull( run.GetEventAt( 4f ) );
		InspectorButtons.Press( run, "Stats" );
		// The stats show the 12 items and the AI time 0:03.0, taken from the crossing at 3
		// seconds.
		Assert.Equal( 12, InspectorButtons.Shown( run, "itemsLength" ) );
		Assert.Equal( "0:03.0", InspectorButtons.Shown( run, "aiTime" ) );
	}
}
