/*
 * Builds in code the data assets and the level scene that the game's scripts look up.
 * RegisterAssets stores ScriptableObject assets under the names their GetAsset methods load. Build
 * creates the effect, audio and car prefabs and a level object holding terrain, checkpoints, rain,
 * HUD and the level controller. Private and serialized fields are filled through Set, which finds
 * them by reflection anywhere up the type hierarchy. Program calls RegisterAssets once before any
 * Build, because Build reaches its prefab holder through GlobalDataAsset.GetAsset.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part: the assets, prefabs and demo level that the editor would load, built in code.
/// Blank sprites stand for the art.
/// </summary>
public static class DemoLevel
{
	/// <summary>
	/// Build gives the first name the end line at x 120 and any other name the one at 150;
	/// RegisterAssets adds one level list entry per name.
	/// </summary>
	public static readonly string[] levelNames = { "Hills", "Canyon" };
	/// <summary>
	/// A car's index is its position here: CarData lowers TopSpeed by 2 per index (Buggy 18, Truck
	/// 16) and raises bodyDensity by 0.2 (1.0, 1.2). RegisterAssets adds one car unlock per name.
	/// </summary>
	public static readonly string[] carNames = { "Buggy", "Truck" };

	// Sets a serialized field, as the editor does from the saved scene.
	public static void Set( object target, string field, object value )
	{
		// Starts at the object's own type and moves to each base type, asking only for fields that
		// type declares itself, so private fields of a base class are found too. The first type
		// that declares the name wins. The name must exist somewhere in the chain, because the
		// loop stops only on a match.
		FieldInfo f = null;
		for( System.Type t = target.GetType(); f == null; t = t.BaseType )
		{
			f = t.GetField( field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly );
		}
		f.SetValue( target, value );
	}

	/// <summary>
	/// Creates a named object under parent at local (x, y, 0); most scene pieces and prefab parts
	/// below come from here.
	/// </summary>
	static GameObject Child( GameObject parent, string name, float x = 0f, float y = 0f )
	{
		GameObject go = new GameObject( name );
		go.transform.SetParent( parent.transform );
		go.transform.localPosition = new Vector3( x, y, 0f );
		return go;
	}

	/// <summary>
	/// A root object handed to EngineHost.MakePrefab; parts added afterwards with Child go under
	/// it.
	/// </summary>
	static GameObject Prefab( string name )
	{
		GameObject go = new GameObject( name );
		EngineHost.MakePrefab( go );
		return go;
	}

	/// <summary>
	/// The ParticleSystem sits on a child named Particles, so the system's parent carries the
	/// effect's name.
	/// </summary>
	static GameObject EffectPrefab( string name )
	{
		GameObject go = Prefab( name );
		Child( go, "Particles" ).AddComponent<ParticleSystem>();
		return go;
	}

	/// <summary>
	/// Each stat gets exactly one value, so GetStat only answers for upgrade level 0 on these cars.
	/// Fields left unset here, such as dampingRatio, frequency and centerOfMassOffset, keep their
	/// default of zero.
	/// </summary>
	static CarProperties CarData( int index )
	{
		CarProperties p = ScriptableObject.CreateInstance<CarProperties>();
		p.carIndex = index;
		p.bodySkins.Add( new Sprite() );
		p.carMusicClip = new AudioClip();
		p.angularDrag = 1f;
		p.linearDrag = 0.1f;
		p.bodyDensity = 1f + index * 0.2f;
		p.wheelMass = 0.5f;
		p.rearWheelieAngle = 30f;
		p.rearWheelieValue = 90f;
		p.frontWheelieAngle = 30f;
		p.frontWheelieValue = 90f;
		p.AI_jumpProbabilty = 1f;
		p.AI_airStuntProbability = 0.5f;
		p.AI_airStuntLR = 0f;
		p.AI_floorStuntProbability = 0.2f;
		p.AI_floorStuntStopProbability = 0.5f;
		p.AI_floorStuntLR = 0f;
		// names and values pair up by position; the loop runs over names, so both arrays must keep
		// the same length.
		string[] names = { "TopSpeed", "TurboTopSpeed", "Acceleration", "Brakes", "SpinMaxSpeed", "SpinForce", "JumpPower" };
		float[] values = { 18f - index * 2f, 1f, 40f, 60f, 360f, 40f, 20f };
		for( int i = 0; i < names.Length; i++ )
		{
			p.stats.Add( new CarPropertiesStat { name = names[ i ], values = new List<float> { values[ i ] } } );
		}
		return p;
	}

	/// <summary>
	/// Builds a car whose body collider is a box 3 wide and 1 tall, with two wheel children and all
	/// the parts the car scripts look up. PlayerCar and AICar are both added and both get the same
	/// data and wheels, so each spawned copy works whichever script it keeps;
	/// AICar.InitFromGenerator destroys the PlayerCar on AI copies.
	/// </summary>
	static GameObject CarPrefab( string name, int index )
	{
		GameObject car = Prefab( name );
		Rigidbody2D body = car.AddComponent<Rigidbody2D>();
		car.AddComponent<PolygonCollider2D>().points = new[] { new Vector2( -1.5f, -0.5f ), new Vector2( 1.5f, -0.5f ), new Vector2( 1.5f, 0.5f ), new Vector2( -1.5f, 0.5f ) };
		// The roof: what touches the ground when the car is upside down.
		CircleCollider2D roof = car.AddComponent<CircleCollider2D>();
		roof.offset = new Vector2( 0f, 0.5f );
		roof.radius = 0.4f;
		car.AddComponent<WheelJoint2D>();
		car.AddComponent<WheelJoint2D>();
		// Index 0 is the back wheel at x -1 and index 1 the front at x 1; the car scripts receive
		// them in that order further down.
		PlayerCarWheel[] wheels = new PlayerCarWheel[ 2 ];
		for( int i = 0; i < 2; i++ )
		{
			GameObject wheel = Child( car, i == 0 ? "WheelBack" : "WheelFront", i == 0 ? -1f : 1f, -0.5f );
			wheel.AddComponent<Rigidbody2D>();
			wheel.AddComponent<CircleCollider2D>();
			wheels[ i ] = wheel.AddComponent<PlayerCarWheel>();
			Set( wheels[ i ], "debugGO", Child( wheel, "Debug" ) );
		}
		CarAttachments attachments = car.AddComponent<CarAttachments>();
		attachments.bodyRenderer = Child( car, "Body" ).AddComponent<SpriteRenderer>();
		attachments.recordingIcon = Child( car, "RecordingIcon", 0f, 1.5f );
		attachments.exhaustPos = Child( car, "Exhaust", -1.6f, 0f ).transform;
		Child( attachments.exhaustPos.gameObject, "Flame" ).AddComponent<ParticleSystem>();
		GameObject lights = Child( car, "BrakeLights", -1.5f, 0f );
		lights.AddComponent<SpriteRenderer>();
		Set( car.AddComponent<CarBrakelightController>(), "lights", lights );
		// CarShadow.InitFromCar finds its LineRenderer with GetComponent, so the renderer has to
		// be on the shadow object itself.
		Child( car, "Shadow" ).AddComponent<CarShadow>().gameObject.AddComponent<LineRenderer>();
		GameObject marker = Child( car, "PositionMarker", 0f, 3f );
		marker.AddComponent<SpriteRenderer>();
		List<Sprite> places = new List<Sprite> { new Sprite(), new Sprite(), new Sprite(), new Sprite(), new Sprite() };
		Set( marker.AddComponent<SpriteAnimController>(), "sprites", places );
		// PositionMarker is handed the SpriteAnimController added on the line above, so that
		// component has to exist first.
		Set( marker.AddComponent<PositionMarker>(), "animController", marker.GetComponent<SpriteAnimController>() );
		CarProperties data = CarData( index );
		foreach( BaseCar baseCar in new BaseCar[] { car.AddComponent<PlayerCar>(), car.AddComponent<AICar>() } )
		{
			baseCar.carProperties = data;
			Set( baseCar, "wheelBack", wheels[ 0 ] );
			Set( baseCar, "wheelFront", wheels[ 1 ] );
		}
		// Only PlayerCar is given the body, attachments and shape collider here; AICar looks up
		// its own parts with GetComponent when it is initialised.
		PlayerCar playerCar = car.GetComponent<PlayerCar>();
		playerCar.rigidBody = body;
		playerCar.carAttachments = attachments;
		Set( playerCar, "shapeCollider", car.GetComponent<PolygonCollider2D>() );
		return car;
	}

	/// <summary>
	/// The AudioSource is added before the AudioPlayer, whose Awake looks for the source on the
	/// same object.
	/// </summary>
	static AudioPlayer Sound( GameObject parent, string name )
	{
		GameObject go = Child( parent, name );
		go.AddComponent<AudioSource>().clip = new AudioClip();
		return go.AddComponent<AudioPlayer>();
	}

	/// <summary>
	/// Gives every public instance field declared by CarSoundHolder its own Sound child, named
	/// after the field (eight today). A field added to CarSoundHolder is picked up with no change
	/// here, but it has to be an AudioPlayer for SetValue to accept it.
	/// </summary>
	static GameObject CarAudioPrefab()
	{
		GameObject go = Prefab( "CarAudio" );
		CarSoundHolder holder = go.AddComponent<CarSoundHolder>();
		foreach( FieldInfo f in typeof( CarSoundHolder ).GetFields( BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly ) )
		{
			f.SetValue( holder, Sound( go, f.Name ) );
		}
		return go;
	}

	// The data assets that Resources.Load asks for; they outlive the level, as assets do.
	public static void RegisterAssets()
	{
		GlobalDataAsset global = ScriptableObject.CreateInstance<GlobalDataAsset>();
		global.maxTimeOnRoofBeforeFriction = 0.5f;
		global.onRoofFriction = 10f;
		global.timeOnRoofBeforeButton = 1f;
		global.maxTimeOnRoofBeforeReset = 4f;
		EngineHost.AddResource( "GlobalDataAsset", global );
		CarBaseProperties baseProperties = ScriptableObject.CreateInstance<CarBaseProperties>();
		baseProperties.general_rotateDecel = 5f;
		baseProperties.general_rotateMinVel = 10f;
		EngineHost.AddResource( "CarBaseProperties", baseProperties );
		RunAssetManager runs = ScriptableObject.CreateInstance<RunAssetManager>();
		// These go into RunAssetManager's serialized private fields, the same ones the inspector
		// buttons in Program later work from.
		Set( runs, "foldersToScan", new List<string> { "Assets/Runs/Uncrunched" } );
		Set( runs, "crunchSampleRate", 5 );
		Set( runs, "minDifficulty", 0f );
		Set( runs, "maxDifficulty", 1f );
		Set( runs, "difficultyTimeOffsetA", -2f );
		Set( runs, "difficultyTimeOffsetB", 2f );
		Set( runs, "difficultyTimeRange", 4f );
		Set( runs, "difficultyCurve", new AnimationCurve( new Keyframe( 0f, 0f ), new Keyframe( 1f, 1f ) ) );
		EngineHost.AddResource( "RunAssetManager", runs );
		LevelListAsset levels = ScriptableObject.CreateInstance<LevelListAsset>();
		UnlockSystemDatabase unlocks = ScriptableObject.CreateInstance<UnlockSystemDatabase>();
		// One level entry per level name and one car unlock per car name, both in array order.
		foreach( string levelName in levelNames )
		{
			levels.levels.Add( new LevelListAssetItem { levelName = levelName } );
		}
		foreach( string carName in carNames )
		{
			unlocks.items.Add( new UnlockItem { type = UnlockSystemDatabase.UnlockItemType.Car, carID = carName } );
		}
		// The resource names match the strings the GetAsset methods load; for example,
		// CarBaseProperties.GetAsset loads "CarBaseProperties".
		EngineHost.AddResource( "LevelListAsset", levels );
		EngineHost.AddResource( "UnlockSystemDatabase", unlocks );
	}

	// The level scene: terrain with a ramp, markers, HUD, camera, rain and the level controller.
	public static void Build( string levelName )
	{
		// The shared prefab holder is filled before the level exists. AICar's event playback
		// instantiates sparksPrefabs and carResetPrefab from it, and Program rebuilds these
		// prefabs on every race.
		PrefabHolder prefabs = GlobalDataAsset.GetAsset().prefabHolder;
		prefabs.carAudioPrefab = CarAudioPrefab();
		prefabs.carResetPrefab = EffectPrefab( "CarReset" );
		prefabs.carBoostPrefab = EffectPrefab( "CarBoost" );
		prefabs.sparksPrefabs = new List<GameObject> { EffectPrefab( "Sparks" ) };
		prefabs.wheelLandedPrefabs = new List<GameObject> { EffectPrefab( "Dust" ) };

		GameObject level = new GameObject( levelName );
		level.AddComponent<LevelDescriptor>().levelName = levelName;
		Set( level.AddComponent<StartLights>(), "countdownTime", 1f );
		GameObject terrain = Child( level, "Terrain" );
		// CarShadow's rays hit only the Terrain layer, so the ground collider has to be on that
		// layer.
		terrain.layer = LayerMask.NameToLayer( "Terrain" );
		// The ground is flat at y 0 apart from a ramp that rises from x 40 to height 3 at x 50,
		// stays level to 52 and drops back to 0 at 53. From there it runs flat to x 300. The
		// JumpCommand at x 47 stands on the rising slope.
		terrain.AddComponent<EdgeCollider2D>().points = new[] { new Vector2( -30f, 0f ), new Vector2( 40f, 0f ), new Vector2( 50f, 3f ), new Vector2( 52f, 3f ), new Vector2( 53f, 0f ), new Vector2( 300f, 0f ) };
		Child( level, "Checkpoint0", 0f, 1f ).AddComponent<Checkpoint>();
		Child( level, "Checkpoint1", 70f, 1f ).AddComponent<Checkpoint>();
		Child( level, "JumpCommand", 47f, 0f ).AddComponent<AI_CommandBase>().type = AI_CommandBase.Type.Jump;
		Child( level, "EndLine", levelName == levelNames[ 0 ] ? 120f : 150f, 0f ).AddComponent<EndLine>();
		// Child places the camera at (0, 5, 0); it is then moved back to z -10, in front of the
		// scene's z 0 plane.
		Child( level, "Camera", 0f, 5f ).AddComponent<Camera>().transform.localPosition = new Vector3( 0f, 5f, -10f );

		GameObject rain = Child( level, "Rain" );
		rain.AddComponent<ParticleSystem>().maxParticles = 100;
		RainHandler rainHandler = rain.AddComponent<RainHandler>();
		rainHandler.vel = new Vector3( -2f, -15f, 0f );
		Set( rainHandler, "particleSystem", rain.GetComponent<ParticleSystem>() );
		Set( rainHandler, "rainAudio", Sound( rain, "RainSound" ) );

		GameObject hud = Child( level, "HUD" );
		hud.AddComponent<Canvas>();
		GameObject visible = Child( hud, "Visible" );
		HUDControllerScript hudScript = hud.AddComponent<HUDControllerScript>();
		Set( hudScript, "visibleRoot", visible );
		hudScript.levelTimerText = Child( visible, "Timer" ).AddComponent<Text>();
		GameObject restart = Child( visible, "RestartButton" );
		hudScript.restartAtCheckpointButton = restart.AddComponent<UI_ButtonRestartAtCheckpoint>();
		Set( hudScript.restartAtCheckpointButton, "button", restart.AddComponent<Button>() );
		Set( hudScript.restartAtCheckpointButton, "text", restart.AddComponent<Text>() );
		// Created with a RectTransform from the start so the cast on the next line holds; objects
		// made by Child get a plain Transform.
		GameObject grid = new GameObject( "Grid", typeof( RectTransform ) );
		grid.transform.SetParent( visible.transform );
		( (RectTransform)grid.transform ).sizeDelta = new Vector2( 300f, 200f );
		AutoGridLayout layout = grid.AddComponent<AutoGridLayout>();
		layout.spacing = new Vector2( 10f, 10f );
		layout.padding = new RectOffset( 5, 5, 5, 5 );
		Set( layout, "m_IsColumn", true );
		Set( layout, "m_Column", 3 );
		// Seven image cells for the AutoGridLayout to arrange.
		for( int i = 0; i < 7; i++ )
		{
			Child( grid, "Cell" + i ).AddComponent<Image>();
		}

		// One prefab per car name, in carNames order. The level controller picks the player's
		// prefab by GameVars.playerCarIndex and each AI prefab by matching the run's car name
		// against prefab names.
		List<GameObject> cars = new List<GameObject>();
		for( int i = 0; i < carNames.Length; i++ )
		{
			cars.Add( CarPrefab( carNames[ i ], i ) );
		}
		GameObject controller = Child( level, "LevelController" );
		Set( controller.AddComponent<AtomicRallyLevelController>(), "carPrefabs", cars );
		// The start point at (0, 1) shares its x with Checkpoint0.
		Set( controller.GetComponent<AtomicRallyLevelController>(), "startPoint", Child( level, "StartPoint", 0f, 1f ).transform );
	}
}
