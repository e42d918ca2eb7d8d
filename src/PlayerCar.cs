using UnityEngine;
using System.Collections.Generic;
using System.Text;
using AdvancedInspector;

public class PlayerCar : BaseCar
{
	[SerializeField]
	private PlayerCarWheel wheelBack;
	
	[SerializeField]
	private PlayerCarWheel wheelFront;
	
	[SerializeField]
	public Rigidbody2D rigidBody;
	
	[SerializeField]
	public CarAttachments carAttachments;
	
	[SerializeField]
	private PolygonCollider2D shapeCollider;
	
	[SerializeField]
	private GameObject debugCenterOfMass;
	
	private CarShadow shadow;
	
	public Vector3 positionWhenCrossedLine = Vector3.zero;
	
	float absoluteMaxYvel = 30.0f;
	
	[ReadOnly]
    public float engineSpeed=0.0f;
   
    public CarStuntController stuntController = new CarStuntController();
	public MissionController missionController = new MissionController();
	
	int upgradeLevel = 0;
	
	public float raceTime = 0.0f;
	
	float hasJumpedTimer = 0.0f;
	
	StringBuilder timerSB;
	
	[HideInInspector]
	public int currentPlace = 0;
	
	Vector2 boost = Vector2.zero;
	
	[HideInInspector]
	public CarSoundHolder soundHolder;
	
	private CarBrakelightController brakeLightController;
	
	CarTurboGFX carTurbo = new CarTurboGFX();
	
	bool recordRun = false;
	
	public bool hasCrossedLine = false;
	
	public RunAsset runAsset = null;
	
	bool hasSavedAsset = false;
	
	string assetPath = "Assets/Runs/Uncrunched/";
	
	float runTime = 0.0f;
	
	float timer = 0.0f;
	
	float hornTimer = 0.0f;
	
	float tiltDeadZone = 0.1f;
	
	float tiltMaxRangeA = 0.2f;
	
	float tiltMaxRangeB = 0.7f;
	
	float brakeSfxValue = 0.0f;
	
	private bool oldBrakePressed = false;
	
	bool downU = false;

    bool downD = false;
	
	bool downR = false;
	
	bool downL = false;
	
	bool pressedJump = false;
	
	public float tiltX = 0.0f;
	
	public float tiltRawX = 0.0f;
	
	public Vector2 currentFloorNormal = Vector2.zero;
	
	public float requiredDistanceToFloor = 0.0f;
	
	public float distanceToFloor = 0.0f;
	
	public float collidedWithSceneryTimer = 0.0f;
	
	public float onRoofTimer = 0.0f;
	
	
	//--------
	//AI Generator
	enum AIState
	{
		WaitingToStart,
		Driving,
		Wheelieing,
		InAir,
		InAirRolling,
		Landing
	}
	
	AIState aiState = AIState.WaitingToStart;
	
	float aiDrivingTime = 0.0f;
	
	float aiStuntingTime = 0.0f;
	
	bool doAIGenerator = false;
	
	float aiDistToFloorBeforeLanding = 4.0f;
	
	float aiGen_up_stunt_minDistToFloor = 8.0f;
	
	List<AI_CommandBase> aiCommands;
	
	float aiWheelOnFloorTimer = 0.0f;
	
	float aiWheelInAirTimer = 0.0f;
	
	float aiInAirTimer = 0.0f;
	
	int floorStuntDir = 0;
	int airStuntDir = 0;
	
	
	
	//--------
	void Awake()
	{
	}
	//--------
	void OnDestroy()
	{
		GenericCollection<PlayerCar>.Remove( this );
		GenericCollection<BaseCar>.Remove( this );
	}
	//--------
	void UpdateProperties()
	{
		rigidBody.angularDrag = carProperties.angularDrag;
		rigidBody.drag = carProperties.linearDrag;
		
		shapeCollider.density = carProperties.bodyDensity;
		
		// With auto mass on, the body's mass comes from the collider density set just above.
		rigidBody.useAutoMass = false;
		
		rigidBody.useAutoMass = true;
		
		rigidBody.collisionDetectionMode = CollisionDetectionMode2D.Continuous;
		
		wheelBack.SetMass(carProperties.wheelMass);
		wheelFront.SetMass(carProperties.wheelMass);
		
		wheelBack.SetDrag(carProperties.linearDrag);
		wheelFront.SetDrag(carProperties.linearDrag);
		
		WheelJoint2D[] wheelJoints = GetComponents<WheelJoint2D>();
		
		foreach( WheelJoint2D joint in wheelJoints ) {
			
			// JointSuspension2D is a struct, so this edits a copy; the assignment back to the
			// joint is what applies it.
			JointSuspension2D suspension = joint.suspension;
			
			suspension.dampingRatio = carProperties.dampingRatio;
			suspension.frequency = carProperties.frequency;
			suspension.angle = carProperties.angle;
			
			joint.suspension = suspension;
			
		}
		
		float scale = 0.01f;
		
		// The inspector offset is in hundredths of a unit, so an offset of (50, -20) becomes (0.5,
		// -0.2).
		rigidBody.centerOfMass = carProperties.centerOfMassOffset * scale;
		
		if( debugCenterOfMass ) {
			debugCenterOfMass.transform.position = rigidBody.worldCenterOfMass;
		}
		
	}
	//--------
	void ConvertToPlayerCar()
	{
		
		//Destroy the AI script...
		Destroy( GetComponent<AICar>() );
		
	}
	//--------
	void SetBodySkin()
	{
		if( carAttachments.bodyRenderer != null ) {
			// bodySkinIndex must be a valid index into bodySkins.
			carAttachments.bodyRenderer.sprite = carProperties.bodySkins[ bodySkinIndex ];
		}
	}
	//--------
	public void InitFromGenerator( int _zorder )
	{
		
		CarPropertiesSaveItem item = CarPropertiesSave.GetSaveItemByIndex( carProperties.carIndex );
		
		GameVars.playerSkinIndex = item.selectedSkin;
		
		bodySkinIndex = GameVars.playerSkinIndex;
		
		SetBodySkin();
		
		currentPlace = 0;
		
		timerSB = new StringBuilder( 64 );
		
		isPlayer = true;
		
		doAIGenerator = false;
		
		recordRun = GameVars.recordRun;
		
		carTurbo.InitForLevel( this, carAttachments );
		
		SetSpriteRenderZorder( _zorder );
		
		ConvertToPlayerCar();
		
		carAttachments.recordingIcon.SetActive( false );
		
		stuntController.InitForLevel( rigidBody, wheelBack, wheelFront, this );
		
		missionController.InitForLevel( this );
		
		// The shadow and brake light components must exist, since both are used at once.
		shadow = GetComponentInChildren<CarShadow>();
		
		shadow.InitFromCar();
		
		brakeLightController = GetComponent<CarBrakelightController>();
		
		brakeLightController.InitFromCar();
		
		hasCrossedLine = false;
		
		UpdateProperties();
		
		raceTime = 0.0f;
		
		// A large starting value lets the first jump skip the 1 s cooldown.
		hasJumpedTimer = 100.0f;
		
		boost = Vector2.zero;
		
		engineSpeed = 0.0f;
		
		InitCollidedWithScenery();
		
		GameObject go = Instantiate( GlobalDataAsset.GetAsset().prefabHolder.carAudioPrefab );
		
		soundHolder = go.GetComponent<CarSoundHolder>();
		
		go.transform.SetParent( gameObject.transform );
		
		go.transform.localPosition = Vector3.zero;
		
		state = State.WaitingToStart;
		
		stateTimer = 0.0f;
		
		StartRunAsset();
		
		if( GameVars.doAIGenerator ) {
			InitAIGenerator();
		}
		
		if( !GameVars.isTitleScreen ) {
		
			soundHolder.engineStart.Play();
			
			InitHornSfx();
			
			InitEngineSfx();
			
			InitBrakeLoopSfx();
			
			if( MusicController.Inst()!=null ) {
				MusicController.Inst().StopMusic();
				MusicController.Inst().PlayMusic( carProperties.carMusicClip );
			}
			
		}
		
	}
	//--------
	void Start()
	{
		
		GenericCollection<PlayerCar>.Add( this );
		
		GenericCollection<BaseCar>.Add( this );
		
	}
	//--------
	void InitHornSfx()
	{
		hornTimer = TNRandom.RandBetweenFloat( 8.0f, 16.0f );
	}
	//--------
	void UpdateHornSfx()
	{
		hornTimer -= Time.deltaTime;
		
		if( hornTimer<=0.0f ) {
			hornTimer = TNRandom.RandBetweenFloat( 8.0f, 16.0f );
			
			soundHolder.horn.Play();
		}
	}
	//--------
	void InitEngineSfx()
	{
		soundHolder.engine.Play();
	}
	//--------
	void UpdateEngineSfx()
	{
		// Speeds of 0 to 30 map to an engine value of 0 to 1, so 15 gives 0.5.
		soundHolder.engine.SetEngineValue( TNUtils.ScaleToPreLimit( 0.0f, 1.0f, 0.0f, 30.0f, rigidBody.velocity.magnitude ) );
	}
	//--------
	void InitBrakeLoopSfx()
	{
		
		soundHolder.brake.externalVolume = 0.0f;
		
		soundHolder.brake.Play();
		
		brakeSfxValue = 0.0f;
		
		oldBrakePressed = false;
		
	}
	//--------
	void UpdateBrakeLoopSfx( bool brakePressed )
	{
		
		// On a fresh press with a wheel down, the brake level starts from current speed. It then
		// fades 1 per second while Down is held, and 3 per second otherwise.
		if( brakePressed && IsAnyWheelTouchingFloor() ) {
			
			if( !oldBrakePressed ) {
				
				brakeSfxValue = TNUtils.ScaleToPreLimit( 0.0f, 1.0f, 0.0f, 30.0f , rigidBody.velocity.magnitude );
				
			}
			else {
				
				brakeSfxValue -= 1.0f * Time.deltaTime;
				
				if( brakeSfxValue<=0.0f ) {
					
					brakeSfxValue = 0.0f;
					
				}
				
			}
			
		}
		else {
			
			brakeSfxValue -= 3.0f * Time.deltaTime;
			
			if( brakeSfxValue<=0.0f ) {
				
				brakeSfxValue = 0.0f;
				
			}
			
		}
		
		oldBrakePressed = brakePressed;
		
		// Brake volume is at most half of the level.
		soundHolder.brake.externalVolume = brakeSfxValue * 0.5f;
		
	}
	//--------
	void StartRunAsset()
	{
		
		if( !recordRun ) {
			return;
		}
		
		runTime = 0.0f;

		hasSavedAsset = false;
		 
		runAsset = ScriptableObject.CreateInstance<RunAsset>();
		
		runAsset.Init( name, FindObjectOfType<LevelDescriptor>().levelName );
		
		
	}
	//--------
	void SaveRunAsset()
	{
		
		if( !recordRun ) {
			return;
		}
	
		if( hasSavedAsset ) {
			return;
		}
		
		hasSavedAsset = true;
		
#if UNITY_EDITOR
		UnityEditor.AssetDatabase.CreateAsset( runAsset, assetPath + runAsset.GetFileName() );
#endif
	}
	//--------
	void UpdateRunAsset()
	{
		
		if( !recordRun ) {
			return;
		}
		
		RunItem item;
		
		item = new RunItem();
		
		item.time = runTime;
		item.position = transform.position;
		item.rotation = transform.rotation;
		
		item.wheel0_position = wheelBack.transform.position;
		item.wheel0_rotation = wheelBack.transform.rotation;
		
		item.wheel1_position = wheelFront.transform.position;
		item.wheel1_rotation = wheelFront.transform.rotation;
		
		if( shadow != null ) {
			
			if( shadow.positions.Length != 5 ) {
				
				Debug.Log("shadow - something gone wrong");
				
			}
			else {
				
				item.shadowPos0 = shadow.positions[ 0 ];
				item.shadowPos1 = shadow.positions[ 1 ];
				item.shadowPos2 = shadow.positions[ 2 ];
				item.shadowPos3 = shadow.positions[ 3 ];
				item.shadowPos4 = shadow.positions[ 4 ];
				
			}
			
		}
		
		runAsset.items.Add( item );
		
		runTime += Time.deltaTime;
		
	}
	//--------
	public void AddRunEvent( RunEvent.EventType _eventType, int _intVar=0, float _floatVar=0, string _stringVar="" )
	{
		
		if( !recordRun ) {
			return;
		}
		
		RunEvent runEvent = new RunEvent( _eventType, runTime, _intVar, _floatVar, _stringVar );
		
		runAsset.AddEvent( runEvent );
		
	}
	//--------
	public void AddRunEvent( RunEvent.EventType _eventType, Vector3 _pos, int _intVar=0, float _floatVar=0, string _stringVar="" )
	{
		
		if( !recordRun ) {
			return;
		}
		
		RunEvent runEvent = new RunEvent( _eventType, runTime, _intVar, _floatVar, _stringVar );
		
		runEvent.pos = _pos;
		
		runAsset.AddEvent( runEvent );
		
	}
	//----------
	public bool ShouldUseCameraCatchup()
	{
		
		// Returns false only while resetting.
		if( state==State.Resetting ) {
			return false;
		}
		
		return true;
	}
	//--------
	public Vector3 GetPos()
	{
		return rigidBody.position;
	}
	//--------
	public float GetSpeed()
	{
		return rigidBody.velocity.magnitude;
	}
	//--------
	public void ButtonPressed( ButtonCarControl.Control buttonID )
	{
		
		if( buttonID==ButtonCarControl.Control.Up ) {
		
			downU = true;
			
		}
		
		if( buttonID==ButtonCarControl.Control.Down ) {
		
			downD = true;
			
		}
		
		if( buttonID==ButtonCarControl.Control.Left ) {
		
			downL = true;
			
		}
		
		if( buttonID==ButtonCarControl.Control.Right ) {
		
			downR = true;
			
		}
		
		if( buttonID==ButtonCarControl.Control.Jump ) {
		
			pressedJump = true;
			
		}
		
	}
	//--------
	public void ButtonReleased( ButtonCarControl.Control buttonID )
	{
		
		if( buttonID==ButtonCarControl.Control.Up ) {
		
			downU = false;
			
		}
		
		if( buttonID==ButtonCarControl.Control.Down ) {
		
			downD = false;
			
		}
		
		if( buttonID==ButtonCarControl.Control.Left ) {
		
			downL = false;
			
		}
		
		if( buttonID==ButtonCarControl.Control.Right ) {
		
			downR = false;
			
		}
		
		if( buttonID==ButtonCarControl.Control.Jump ) {
		
			pressedJump = false;
			
		}
		
	}
	//--------
	void UpdateButtonsAfterMainLoop()
	{
		
		if( SKUHelper.IsTouchscreen() && !SKUHelper.IsEditor() ) {
			
			// On touch devices a jump tap counts for one physics step only, so holding the button
			// cannot repeat jumps.
			pressedJump = false;
			
		}
		
	}
	//--------
	void UpdateRecordingIcon()
	{
		
		if( !recordRun ) {
			return;
			
		}
	
		if( state == State.WaitingToStart ) {
			
			carAttachments.recordingIcon.SetActive(true);
			
		}
		else if( state == State.InPlay ) {
			
			// Time.time times 10 flips parity every 0.1 s; at 1.23 s the value is 12, which is
			// even, so the icon is hidden.
			int flash = (int)(Time.time*10);
			
			if( (flash&1) == 0 ) {
				
				carAttachments.recordingIcon.SetActive(false);
				
			}
			else {
				
				carAttachments.recordingIcon.SetActive(true);
				
			}
			
		}
		
	}
	//--------
	public void CollectBoost( float speed )
	{
		
		// Boost follows current velocity, so a car at rest gets no impulse.
		Vector2 impulse = rigidBody.velocity.normalized * speed;
		
		rigidBody.AddForce( impulse, ForceMode2D.Impulse );
		
	}
	//--------
	public void CollectBoost( Quaternion rot, float speed )
	{
		
		// Boost follows the z rotation; 90 degrees pushes straight up.
		float angle = (rot.eulerAngles.z*Mathf.Deg2Rad);
		
		Vector2 impulse = new Vector2(Mathf.Cos(angle)*speed, Mathf.Sin(angle)*speed);
		
		rigidBody.AddForce( impulse, ForceMode2D.Impulse );
		
	}
	//--------
	public void UpdateBoost()
	{
		
		float speed = boost.magnitude;
		
		if( speed>0.0f ) {
			
		}
		
	}
	//--------
	void Update()
	{
		
		tiltRawX = Input.acceleration.x;
		
		// Sensitivity 0 to 1 maps the full-tilt reading from 0.7 down to 0.2, so higher
		// sensitivity needs less tilt to reach full input.
		float actualMaxRange = TNUtils.ScaleTo( tiltMaxRangeB, tiltMaxRangeA, 0.0f, 1.0f, GameVars.controlTiltSensitivity );
		
		tiltX = 0.0f;
		
		if( tiltRawX > 0.0f ) {
			
			if( tiltRawX>tiltDeadZone ) {
				
				// Readings between the 0.1 dead zone and the full-tilt reading map to 0 to 1. With
				// a full-tilt reading of 0.45, a raw 0.275 gives 0.5.
				tiltX = TNUtils.ScaleToPreLimit( 0.0f, 1.0f, tiltDeadZone, actualMaxRange, tiltRawX );
				
			}
			
		}
		else {
			
			if( tiltRawX < -tiltDeadZone ) {
				
				// This mirrors the positive side, giving -1 to 0 for leftward tilt.
				tiltX = TNUtils.ScaleToPreLimit( -1.0f, 0.0f, -actualMaxRange, -tiltDeadZone, tiltRawX );
				
			}
			
		}
		
	}
	//--------
    void LateUpdate()
	{
		
		shadow.UpdateFromPlayerCar();
		
	}
	//--------
	void FixedUpdate()
	{
		
		if( GameVars.isTitleScreen ) {
			
			gameObject.SetActive( false );
			
			return;
			
		}
		
		bool aiJumping = false;
		
		if( SKUHelper.IsPC() ) {
			
			if( Input.GetKeyDown( KeyCode.F1 ) ) {
				
				if( Input.GetKey( KeyCode.LeftShift ) ) {
					
					HUDControllerScript.Script.ToggleVisible();
					
				}
				
			}
			
			if( Input.GetKeyDown( KeyCode.F2 ) ) {
				
				if( Input.GetKey( KeyCode.LeftShift ) ) {
					
					GameVars.useFinalMode = !GameVars.useFinalMode;
					
					
				}
				
			}
			
		}
		
		UpdateRecordingIcon();
		
		if( SKUHelper.IsTouchscreen() && !SKUHelper.IsEditor() ) {
			
			if( GameVars.usingTiltControls ) {
				
				// With tilt on, tilt beyond 0.1 either way replaces the left and right buttons.
				downL = downR = false;
				
				if( tiltX<-0.1f ) {
					downL = true;
				}
				
				if( tiltX>0.1f ) {
					downR = true;
				}
				
			}
			
		}
		else {
			
			pressedJump = false;
			
			// Off touchscreens, the keys rebuild every input flag each step, so values set through
			// ButtonPressed do not carry over.
			downL = downR = downU = downD = false;
			
			if( Input.GetKey( KeyCode.UpArrow ) ) {
				
				downU = true;
				
			}
			
			if( Input.GetKey( KeyCode.DownArrow ) ) {
				
				downD = true;
				
			}
			
			if( Input.GetKey( KeyCode.LeftArrow ) ) {
				
				downL = true;
				
			}
			
			if( Input.GetKey( KeyCode.RightArrow ) ) {
				
				downR = true;
				
			}
			
			if( Input.GetKeyDown( KeyCode.Space ) ) {
				
				pressedJump = true;
				
			}
			
		}
		
		//---
		
		if( brakeLightController != null ) {
			
			if( brakeLightController.isVisible ) {
				
				if( !downD ) {
					
					brakeLightController.SetVisible( false );
					
					AddRunEvent( RunEvent.EventType.BrakeLight, 0 ); 
					
				}
				
			}
			else {
				
				if( downD ) {
					
					brakeLightController.SetVisible( true );
					
					AddRunEvent( RunEvent.EventType.BrakeLight, 1 ); 
					
				}
				
			}
			
		}
		
		// This runs after input is read, so when the generator is on, its inputs replace the
		// player's.
		UpdateAIGenerator();
		
		//---
		
		stateTimer += Time.deltaTime;
		
		if( state == State.WaitingToStart ) {
			
			if( StartLights.CanStartRace ) {
				
				// Without recording, the race starts as soon as the lights allow; when recording,
				// it waits for Up.
				if( downU || !recordRun ) {
					
					AddRunEvent( RunEvent.EventType.Start, 0 ); 
				
					state = State.InPlay;
					
					stateTimer = 0.0f;
					
					AtomicRallyLevelController.Inst().StartAllAI();
					
				}
				
			}
			
			//stop scrolling...
			Vector2 newVelocity = rigidBody.velocity;
			
			// Horizontal speed is zeroed every step before the start, which holds the car on the
			// grid.
			newVelocity.x = 0.0f;
			
			rigidBody.velocity = newVelocity;
			
			stuntController.Update( Time.deltaTime );
			
		}
		else if( state == State.InPlay ) {
			
			float maxSpeed = carProperties.GetStat( "TopSpeed", upgradeLevel );
			float turboTopSpeed = carProperties.GetStat( "TurboTopSpeed", upgradeLevel );
			
			// Turbo raises the cap by TurboTopSpeed times the multiplier: TopSpeed 20,
			// TurboTopSpeed 5 and multiplier 2 give 30.
			if( stuntController.turboMultiplier!=0 ) {
				
				float multiplier = turboTopSpeed * stuntController.turboMultiplier;
				
				maxSpeed += multiplier;
				
			}
			
			float speed = rigidBody.velocity.magnitude;
			
			float accel = carProperties.GetStat( "Acceleration", upgradeLevel );
			
			float brake = carProperties.GetStat( "Brakes", upgradeLevel );
			
			if( IsAnyWheelTouchingFloor() ) {
				
				float forAngle=0.0f;
				
				// The back wheel's contact angle takes priority. The drive direction is that angle
				// turned by -90 degrees.
				if( wheelBack.IsOnFloor() ) {
					forAngle = (wheelBack.hitAngle - 90.0f);
				}
				else if( wheelFront.IsOnFloor() ) {
					forAngle = (wheelFront.hitAngle - 90.0f);
				}
				
				forAngle = (Mathf.Deg2Rad*forAngle);
				
				Vector2 dir = Vector2.zero;
				
				Vector2 dirBrake = Vector2.zero;
				
				if( downU ) {
					dir = new Vector2 ( accel*Mathf.Cos(forAngle),
						               accel*Mathf.Sin(forAngle));
				}
				
				// Down is checked after Up, so holding both gives reverse and brake force.
				if( downD ) {
					dir = new Vector2 ( -accel*Mathf.Cos(forAngle),
						               -accel*Mathf.Sin(forAngle));
				}
				
				
				if( downU ) {
					dirBrake = new Vector2 ( brake*Mathf.Cos(forAngle),
											brake*Mathf.Sin(forAngle));
				}
				
				if( downD ) {
					dirBrake = new Vector2 ( -brake*Mathf.Cos(forAngle),
					                       -brake*Mathf.Sin(forAngle));
				}
				
				
				//add force to the axle...
				
				float dot = Vector2.Dot( rigidBody.velocity, dir );
				
				float mag = rigidBody.velocity.magnitude;
				
				// The speed cap applies only when already moving along the drive direction;
				// pushing against current motion is never capped.
				if( downU ) {
					if( dot > 0.0f ) {
						if( mag < maxSpeed ) {
							rigidBody.AddForce( dir );
						}
					}
					else {
						rigidBody.AddForce( dir );
					}
				}
				else if( downD ) {
					
					//forward facing vel + downQ
					if( dot > 0.0f ) {
						
						//slow em down...
						if( mag < maxSpeed ) {
							rigidBody.AddForce( dirBrake );
						}
						
					}
					else {
						
						//if they are in -ve land, don't slow them down...
						rigidBody.AddForce( dirBrake );
						
					}
					
				}
				
				engineSpeed = rigidBody.velocity.magnitude;
				
			}
			
			if( !downL && !downR ) {
				
				float angularDamp = CarBaseProperties.GetAsset().general_rotateDecel;
				float minAngularVel = CarBaseProperties.GetAsset().general_rotateMinVel;
				
				// Spin decays by a fixed step each physics step but never below minAngularVel in
				// size. With step 5 and minimum 10, a spin of 12 becomes 10, and spins between -10
				// and 10 are left alone.
				if( rigidBody.angularVelocity > minAngularVel ) {
				
					rigidBody.angularVelocity -= angularDamp;
					
					if( rigidBody.angularVelocity < minAngularVel ) {
						rigidBody.angularVelocity = minAngularVel;
					}
					
				}
	 			else if( rigidBody.angularVelocity < -minAngularVel ) {
					
					rigidBody.angularVelocity += angularDamp;
					
					if( rigidBody.angularVelocity > -minAngularVel ) {
						rigidBody.angularVelocity = -minAngularVel;
					}
					
				}
				
			}
			
			
			float angularSpeed = carProperties.GetStat( "SpinMaxSpeed", upgradeLevel );
			
			if( !IsAnyWheelTouchingFloor() ) {
				
				//if straight and accel, add angular
				float accelAngular = carProperties.GetStat( "SpinForce", upgradeLevel );
				
				//clamp by tilt if active...
				if( GameVars.usingTiltControls ) {
					
					// Under tilt, spin torque scales with how far the device is tilted, from 0 to
					// 1.
					accelAngular *= Mathf.Abs( tiltX );
					
				}
				
				//angular force
				if( downR ){
				
						rigidBody.AddTorque( -accelAngular );
						
				}
				
			
				if( downL ){
					
						rigidBody.AddTorque( accelAngular );
					
				}
				

				// Spin is capped at SpinMaxSpeed only while airborne.
				if( rigidBody.angularVelocity > angularSpeed ) {
					rigidBody.angularVelocity = angularSpeed;
				}
				
				if( rigidBody.angularVelocity < -angularSpeed ) {
					rigidBody.angularVelocity = -angularSpeed;
				}
			
				
			}
			else {
				
				// A left wheelie needs the back wheel down; a right wheelie needs the front wheel
				// down.
				if( downL && wheelBack.IsOnFloor() ) {
					
					DoWheelie( false, carProperties.rearWheelieAngle, carProperties.rearWheelieValue );
					
				}
				else if( downR && wheelFront.IsOnFloor() ) {
					
					DoWheelie( true, carProperties.frontWheelieAngle, carProperties.frontWheelieValue );
					
				}
				
			}
			
			// A jump needs a wheel up timer below 0.15 s and at least 1 s since the last jump.
			bool backWheelTestJump = stuntController.backWheelUpTimer < 0.15f;
			
			bool frontWheelTestJump = stuntController.frontWheelUpTimer < 0.15f;
			
			bool checkTestJump = backWheelTestJump || frontWheelTestJump;
			
			if( aiJumping || (checkTestJump && pressedJump && hasJumpedTimer>1.0f) ) {
				
				float jumpPower = carProperties.GetStat( "JumpPower", upgradeLevel );
				
				Vector2 jumpVec = new Vector2( 0.0f, jumpPower );
				
				// The impulse is world up, whatever the car's angle.
				rigidBody.AddForce( jumpVec, ForceMode2D.Impulse );
				
				AddRunEvent( RunEvent.EventType.Jump, 0 );
				
				soundHolder.jump.Play();
				
				hasJumpedTimer = 0.0f;
				
			}
			
			hasJumpedTimer += Time.deltaTime;
			
			UpdateRunAsset();
			
			// Crossing the line changes state mid-step; the calls after it still run this step.
			UpdateCrossedLine();
			
			Checkpoint.StaticUpdate( transform.position.x );
			
			stuntController.Update( Time.deltaTime );
			
			raceTime += Time.deltaTime;
			
			UpdateCollidedWithScenery();
			
			UpdateBoost();
			
			UpdateHornSfx();
			
			UpdateEngineSfx();
			
			UpdateBrakeLoopSfx( downD );
			
		}
		else if( state == State.Resetting ) {
			
			// Runs every step while resetting. Step 0 spawns the effect; step 1 waits 0.3 s, moves
			// the car to the checkpoint and spawns the effect again; step 2 waits 0.1 s, then
			// clears the contact timers and resumes play.
			stuntController.ResetAfterCheckpoint();
			
			if( resetState==0 ) {
				//start the running fx
				
				if( recordRun ) {
					
					AddRunEvent( RunEvent.EventType.ResetToCheckpoint, 0 ); 
					
				}
				
				
				Instantiate( GlobalDataAsset.GetAsset().prefabHolder.carResetPrefab, transform.position, Quaternion.identity );
				
				resetTimer = 0.3f;
				
				resetState = 1;
			}
			else if( resetState==1 ) {
				//wait a small amount of time
				
				resetTimer -= Time.deltaTime;
				
				if( resetTimer<=0.0f ) {
				
					Checkpoint.ResetToMarker( this );
					
					Instantiate( GlobalDataAsset.GetAsset().prefabHolder.carResetPrefab, transform.position, Quaternion.identity );
					
					resetTimer = 0.1f;
					
					resetState = 2;
				}
				
			}
			else if( resetState==2 ) {
				//wait a small amount of time
				
				resetTimer -= Time.deltaTime;
				
				if( resetTimer<=0.0f ) {
					
					InitCollidedWithScenery();
					
					state = State.InPlay;
					
					stateTimer = 0.0f;
				}
				
			}
			
		}
		else if( state == State.CrossedLine ) {
			
			// After the line, the car coasts under drag 2 for 2 s before Finished.
			rigidBody.drag = 2.0f;
			
			UpdateRunAsset();
			
			timer -= Time.deltaTime;
			
			if( timer<=0.0f ) {
				
				state = State.Finished;
				
				stateTimer = 0.0f;
				
				SaveRunAsset();
				
			}
			
		}
		else if( state == State.Finished ) {
			
		}
		
		// Only falling speed is capped, at 30; upward speed is not.
		UpdateMaxYVel();
		
		missionController.UpdateFromPlayer( Time.deltaTime );
		
		UpdateButtonsAfterMainLoop();
		
		UpdateTurboFlame();
		
		UpdateDistanceToFloor();
		
		// The builder is reused each step. It is created in InitFromGenerator, which must run
		// before the first physics step.
		timerSB.Length = 0;
		
        TNUtils.AppendFloatToTimeString( timerSB, raceTime, TNUtils.TimeStringFormat.Format_0_00_0 );
		
		if( HUDControllerScript.Script ) {
			
			HUDControllerScript.Script.levelTimerText.text = timerSB.ToString();
			
		}
		
    }
	//--------
	void UpdateMaxYVel()
	{
		
		float yvel = rigidBody.velocity.y;
		
		if( yvel < -absoluteMaxYvel ) {
			rigidBody.velocity = new Vector2(rigidBody.velocity.x, -absoluteMaxYvel );
		}
		
	}
	//--------
	void DoWheelie( bool side, float angle, float rotForce )
	{
		
		// The back-wheel wheelie target is the contact angle less 90, plus the wheelie angle; the
		// front wheel subtracts it.
		float forAngle = (wheelBack.hitAngle - 90.0f) + angle;
		
		if( side ) {
			forAngle = (wheelFront.hitAngle - 90.0f) - angle;
		}
		
		//convert to 180/180
		float carAngle = rigidBody.rotation % 360.0f;
		
		// This folds the angle into -180 to 180: -370 becomes -10, and 530 becomes 170.
		while( carAngle<-180.0f ) {
			carAngle += 360.0f;
		}
		while( carAngle>180.0f ) {
			carAngle -= 360.0f;
		}
		
		//angles!
		carAngle = (carAngle * Mathf.Deg2Rad);
		forAngle = (forAngle * Mathf.Deg2Rad);
		
		
		float dotScale = Vector2.Dot( new Vector2( Mathf.Cos( forAngle ), Mathf.Sin( forAngle ) ),
									  new Vector2( Mathf.Cos( carAngle ), Mathf.Sin( carAngle ) ) );
									 
		// This is the gap between car and target in degrees, from 0 to 180.
		float gapAngle = (Mathf.Rad2Deg*Mathf.Acos( dotScale ));
		
		// The turn rate scales with the gap up to the wheelie angle. With a 30 degree wheelie
		// angle, a 15 degree gap gives half rate, and 30 or more gives full rate.
		float dotLerp = TNUtils.ScaleToPreLimit( 0.0f, 1.0f, 0.0f, angle, gapAngle );
		
		//rotate in the direction...
		
		float dotScale2 = Vector2.Dot( new Vector2( Mathf.Cos( forAngle ), Mathf.Sin( forAngle ) ),
									   new Vector2( Mathf.Cos( (carAngle + Mathf.PI) ), Mathf.Sin( (carAngle + Mathf.PI) ) ) );
		
		// rotForce is in degrees per second and becomes radians for this step.
		float rotData = rotForce * Mathf.Deg2Rad * dotLerp * Time.deltaTime;
		
		float finalRotData = forAngle;
		
		if( carAngle < forAngle ) {
			
			finalRotData = carAngle + rotData;
			
			float dotScale3 = Vector2.Dot( new Vector2( Mathf.Cos( forAngle ), Mathf.Sin( forAngle ) ),
										   new Vector2( Mathf.Cos( (finalRotData + Mathf.PI) ), Mathf.Sin( (finalRotData + Mathf.PI) ) ) );
			
			
			if ( !SameSign( dotScale2, dotScale3 ) ) {
			
				finalRotData = forAngle;
			
			}
			
		}
		
		if( carAngle > forAngle ) {
		
			finalRotData = carAngle - rotData;
			
			float dotScale3 = Vector2.Dot( new Vector2( Mathf.Cos( forAngle ), Mathf.Sin( forAngle ) ),
										   new Vector2( Mathf.Cos( (finalRotData + Mathf.PI) ), Mathf.Sin( (finalRotData + Mathf.PI) ) ) );
			
			
			if ( !SameSign( dotScale2, dotScale3 ) ) {
			
				finalRotData = forAngle;
			
			}
			
		}
		
		rigidBody.MoveRotation( (finalRotData * Mathf.Rad2Deg) );
		
	}
	//--------
	bool SameSign(float a, float b)
	{
		// Zero counts as the same sign as anything.
		return (a*b) >= 0.0f;
  	}
	//--------
	void UpdateDistanceToFloor()
	{
		 
		RaycastHit2D hit = RaycastBelow();
		
		if( hit.collider != null ) {
			
			requiredDistanceToFloor = hit.distance;
			
			currentFloorNormal = hit.normal;
			
		}
		
		// The smoothed distance moves toward the last hit at twice the gap per second: from 4
		// toward 10 with a 0.02 s step, it moves by 0.24. A missed ray keeps the previous hit.
		distanceToFloor += ((requiredDistanceToFloor-distanceToFloor) * 2.0f * Time.deltaTime);
		
	}
	//--------
	RaycastHit2D RaycastBelow()
	{
		
		Vector2 raycastOrigin = transform.position;
		Vector2 raycastDirection = new Vector2(0.0f, -1.0f);
		float maxDistance = 50.0f;
		
		int layerMask = 1 << LayerMask.NameToLayer( "Terrain" );
		
		// This is a global Physics2D setting and stays off for every later query.
		Physics2D.queriesHitTriggers = false;
		
		// Straight down from the car's pivot, at most 50 units, Terrain layer only.
		RaycastHit2D hit = Physics2D.Raycast( raycastOrigin, raycastDirection, maxDistance, layerMask );
		
		return hit;
		
	}
	//--------
	void UpdateTurboFlame()
	{
		
		if( carTurbo==null ) {
			return;
		}
		
		// A turbo multiplier of 0 to 20 sets a flame rate of 0 to 1, so 10 gives 0.5.
		float rate = TNUtils.ScaleToPreLimit( 0.0f, 1.0f, 0.0f, 20.0f, stuntController.turboMultiplier );
		
		carTurbo.SetRate( rate );
		
	}
	//--------
	public bool IsAnyWheelTouchingFloor()
	{
		
		if( wheelBack.IsOnFloor() ) {	
			return true;
		}
		
		if( wheelFront.IsOnFloor() ) {	
			return true;
		}
		
		return false;
		
	}
	//--------
	void UpdateCrossedLine()
	{
		
		EndLine endLine = GenericCollection<EndLine>.GetSingleItem();
		
		// This fires once, since the state leaves InPlay as soon as x reaches the end line.
		if( transform.position.x >= endLine.transform.position.x ) {
			
			state = State.CrossedLine;
			
			stateTimer = 0.0f;
			
			timer = 2.0f;
			
			hasCrossedLine = true;
			
			AtomicRallyLevelController.Inst().CarCrossedLine( this );
			
			AddRunEvent( RunEvent.EventType.CrossedLine, 0 );
			
			soundHolder.crossedLine.Play();
			
			positionWhenCrossedLine = transform.position;
			
		}
		
	}
	//--------
	public void PlayBoostParticles()
	{
		
		Vector3 pos = carAttachments.exhaustPos.position;
		 
		GameObject prefab = GlobalDataAsset.GetAsset().prefabHolder.carBoostPrefab;
		
		GameObject go = Instantiate( prefab, pos, Quaternion.identity );
		
		go.transform.SetParent( carAttachments.exhaustPos );
		
		go.transform.localPosition = Vector3.zero;
		
		go.transform.localRotation = Quaternion.identity;
		
		soundHolder.turboBoost.Play();
		
	}
	//--------
	void GenerateSparks( Vector2 pos )
	{
		
		GameObject prefab = TNRandom.RandTInList<GameObject>( GlobalDataAsset.GetAsset().prefabHolder.sparksPrefabs );
		
		GameObject go = Instantiate( prefab, pos, Quaternion.identity );
		
		AddRunEvent( RunEvent.EventType.Scrape, go.transform.position );
		
		soundHolder.hitScenery.Play();
		
	}
	//--------
	void InitCollidedWithScenery()
	{
		
		collidedWithSceneryTimer = 0.0f;
		
		onRoofTimer = 0.0f;
		
	}
	//--------
	void UpdateCollidedWithScenery()
	{
		
		// A contact start sets this to 0.01 as a marker, and any exit sets it back to 0, so it
		// only counts up while a contact lasts. Zero means no contact. Any exit clears it, even if
		// other contacts remain.
		if( collidedWithSceneryTimer >= 0.01f ) {
			
			collidedWithSceneryTimer += Time.deltaTime;
			
		}
		
		UI_ButtonRestartAtCheckpoint uiButton = HUDControllerScript.Script.restartAtCheckpointButton;
		
		// Once contact has lasted longer than the allowed time, speed is bled off by
		// onRoofFriction per second. It is clamped to zero so the car never reverses: with
		// friction 10 and a 0.02 s step, 0.2 is removed, and a speed below 0.2 becomes zero.
		if( collidedWithSceneryTimer > GlobalDataAsset.GetAsset().maxTimeOnRoofBeforeFriction ) {
			
			stuntController.OnBodyCollision();
			
			Vector2 rigForce = rigidBody.velocity.normalized;
			rigForce *= GlobalDataAsset.GetAsset().onRoofFriction * Time.deltaTime;
			if( rigForce.magnitude > rigidBody.velocity.magnitude ) {
				rigidBody.velocity = Vector2.zero;
			}
			else {
				rigidBody.velocity -= rigForce;
			}
			
			//test dot for "On Roof" enough
			
			Vector2 up = Vector2.up;
			
			// At rotation 0 this vector points straight down in car space. A dot with world up
			// above 0.3 means the car's underside faces upward, within about 72 degrees of fully
			// upside down.
			float rot = Mathf.Deg2Rad * (rigidBody.rotation - 90.0f);
			
			Vector2 carDown = new Vector2( Mathf.Cos( rot ), Mathf.Sin( rot ) );
			
			float dotUp = Vector2.Dot( up, carDown );
			
			if( dotUp > 0.3f ) {
				
				//we are on the roof for a bit
				onRoofTimer += Time.deltaTime;
				
				// The restart button appears after timeOnRoofBeforeButton and shows the seconds
				// left until the forced reset at maxTimeOnRoofBeforeReset.
				if( onRoofTimer >= GlobalDataAsset.GetAsset().timeOnRoofBeforeButton ) {
					
					float countdownTo = GlobalDataAsset.GetAsset().maxTimeOnRoofBeforeReset - onRoofTimer;
					
					uiButton.SetActive( this, countdownTo );
					
				}
				
				if( onRoofTimer >= GlobalDataAsset.GetAsset().maxTimeOnRoofBeforeReset ) {
					
					ResetOnRoofButtonPressed();
				
				}
				
			}
			else {
				
				//forget the onRoof Timer...
				onRoofTimer = 0.0f;
				uiButton.SetInactive();
				
			}
			
		}
		else {
			
			onRoofTimer = 0.0f;
			uiButton.SetInactive();
			
		}
		
	}
	//--------
	public void ResetOnRoofButtonPressed()
	{
		
		UI_ButtonRestartAtCheckpoint uiButton = HUDControllerScript.Script.restartAtCheckpointButton;
			
		// resetState 0 starts the reset sequence on the next physics step.
		uiButton.gameObject.SetActive( false );
					
		state = State.Resetting;
					
		stateTimer = 0.0f;
					
		resetState = 0;
					
		resetTimer = 0.0f;
		
	}
	//--------
	void OnCollisionExit2D( Collision2D collision )
	{
		
		collidedWithSceneryTimer = 0.0f;
		
		onRoofTimer = 0.0f;
		
	}
	//--------
	void OnCollisionEnter2D( Collision2D collision )
	{
		
		//generate sparks...
		
		stuntController.OnBodyCollisionImmediate();
		
		collidedWithSceneryTimer = 0.01f;
		
		float vel = collision.relativeVelocity.magnitude;
		
		// Sparks appear only above a relative speed of 10, at the first contact point.
		if( vel > 10.0f ) {
			
			GenerateSparks( collision.contacts[0].point );
			
		}
		
	}
	//--------
	void OnTriggerEnter2D( Collider2D collider )
	{
		// Death objects move the car to the checkpoint at once, without the timed reset sequence.
		if( collider.CompareTag( "DeathObj" ) ) {
			
			Checkpoint.ResetToMarker( this );
			
			AddRunEvent( RunEvent.EventType.ResetToCheckpoint, 0 ); 
			
		}
		
	}
	//--------
	AI_CommandBase AIGetCommand()
	{
		
		// Returns the first unfinished command, in list order, whose x the car has passed; null
		// when none.
		foreach( AI_CommandBase cmd in aiCommands ) {
			
			if( !cmd.hasDoneAction ) {
				
				if( transform.position.x >= cmd.transform.position.x ) {	
				
					return cmd;
				
				}
				
			}
			
		}
		
		return null;
		
	}
	//--------
	void InitAIGenerator()
	{
		
		aiCommands = new List<AI_CommandBase>();
		
		foreach( var item in GenericCollection<AI_CommandBase>.GetList() ) {
			
			item.hasDoneAction = false;
			
			aiCommands.Add( item );
			
		}
		
		doAIGenerator = true;
		
		aiState = AIState.WaitingToStart;
		
		aiWheelOnFloorTimer = 0.0f;
		aiInAirTimer = 0.0f;
		aiStuntingTime = 0.0f;
		aiDrivingTime = 0.0f;
		aiWheelInAirTimer = 0.0f;
		
	}
	//--------
	bool AIGetRandomChance( float prob )
	{
		
		float r = TNRandom.RandBetweenFloat( 0.0f, 1.0f );
		
		// With prob 0.3, this returns true about 30% of the time, and a prob of 1 or more always
		// returns true.
		if( prob >= r ) {
			return true;
		}
		
		return false;
		
	}
	//--------
	void AITestJump( AI_CommandBase command )
	{
		
		if( command == null ) {
			return;
		}
		
		if( command.type == AI_CommandBase.Type.Jump ) {
			
			command.hasDoneAction = true;
			
			if( AIGetRandomChance( carProperties.AI_jumpProbabilty ) ) {
			
				pressedJump = true;
				
			}
		}
		
	}
	//--------
	void AI_UpdateFloorAirTimers()
	{
		
		if( IsAnyWheelTouchingFloor() ) {
			
			aiWheelOnFloorTimer += Time.deltaTime;
			aiWheelInAirTimer = 0.0f;
			
		}
		else {
			
			aiWheelOnFloorTimer = 0.0f;
			aiWheelInAirTimer += Time.deltaTime;
			
		}
		
	}
	//--------
	void SetAIState( AIState s )
	{
		
		Debug.LogError( "AI STATE " + s.ToString() );
		
		aiState = s;
		
		if( s == AIState.Driving ) {
			aiDrivingTime = 0.0f;
		}
		
		if( s == AIState.InAir ) {
			
			aiInAirTimer = 0.0f;
			
		}
		
		if( s == AIState.InAirRolling ) {
			
			float r = TNRandom.RandBetweenFloat( -1.0f, 1.0f );
			
			airStuntDir = -1;
			
			// r is between -1 and 1, so a higher AI_airStuntLR makes direction 1 more likely.
			if( r < carProperties.AI_airStuntLR ) {
				
				airStuntDir = 1;
				
			}
			
		}
		
		if( s == AIState.Landing ) {
			
		}
		
		if( s == AIState.Wheelieing ) {
			
			aiStuntingTime = 0.0f;
			
			float r = TNRandom.RandBetweenFloat( -1.0f, 1.0f );
			
			floorStuntDir = -1;
			
			// The same direction roll as for air stunts, using AI_floorStuntLR.
			if( r < carProperties.AI_floorStuntLR ) {
				
				floorStuntDir = 1;
				
			}			
		}
		
	}
	//--------
	void UpdateAIGenerator()
	{
		
		if( !doAIGenerator ) {
			return;
		}
		
		AI_CommandBase aiCommand = AIGetCommand();
		
		AI_UpdateFloorAirTimers();
		
		if( state==State.WaitingToStart ) {
			
			downU = true;
			
		}
		else if( state == State.InPlay ) {
			
			if( aiState == AIState.WaitingToStart ) {
				
				aiState = AIState.Driving;
				
				aiDrivingTime = 0.0f;
				
			}
			
		}
		
		// Each step the generator starts from Up only and adds the current stunt input.
		downU = true;
		downD = false;
		
		downL = false;
		
		downR = false;
		
		pressedJump = false;
		
		if( aiState == AIState.Driving ) {
			//drive along
			
			aiDrivingTime += Time.deltaTime;
			
			// The floor stunt is rolled once per second of driving.
			if( aiDrivingTime > 1.0f ) {
				
				aiDrivingTime = 0.0f;
				
				//decide if we go into a floor stunt...
				if( AIGetRandomChance( carProperties.AI_floorStuntProbability ) ) {
					
					SetAIState( AIState.Wheelieing );
					
				}
				
			}
			
			//if the wheel timer goes over x, go into the air...
			if( aiWheelInAirTimer > 0.2f ) {
				
				SetAIState( AIState.InAir );
				
			}
			
			AITestJump( aiCommand );
			
		}
		else if( aiState == AIState.Wheelieing ) {
			//wheelie along and go back down...
			
			aiStuntingTime += Time.deltaTime;
			
			if( aiStuntingTime > 1.0f ) {
				
				aiStuntingTime = 0.0f;
				
				//decide if we stop the floor stunt...
				if( AIGetRandomChance( carProperties.AI_floorStuntStopProbability ) ) {
					
					SetAIState( AIState.Driving );
					
				}
				
			}
			
			if( aiWheelOnFloorTimer > 0.2f ) {
				
				if( floorStuntDir == -1 ) {
					
					downL = true;
					
				}
				
				if( floorStuntDir == 1 ) {
					
					downR = true;
					
				}
				
			}
			
			//if wheels are off the floor a short while...
			if( aiWheelInAirTimer > 0.2f ) {
				
				SetAIState( AIState.InAir );
				
			}
			
			AITestJump( aiCommand );
			
		}
		else if( aiState == AIState.InAir ) {
			
			//if the wheels are on the floor...
			if( IsAnyWheelTouchingFloor() ) {
				
				SetAIState (AIState.Driving );
				
			}
			else {
				
				//rolling along the air..
				aiInAirTimer += Time.deltaTime;
				
				// After 0.5 s in the air, the stunt roll repeats every step until it succeeds or
				// the car lands.
				if( aiInAirTimer > 0.5f ) {
				
					//decide to stunt or not
					if( AIGetRandomChance( carProperties.AI_airStuntProbability ) ) {
						
						SetAIState( AIState.InAirRolling );
						
					}
					
				}
				
			}
			
		}
		else if( aiState == AIState.InAirRolling ) {
			
			if( airStuntDir == -1 ) {
				
				downL = true;
				
			}
			
			if( airStuntDir == 1 ) {
				
				downR = true;
				
			}
			
			// Rolling stops once the floor below is nearer than 4 units.
			if( requiredDistanceToFloor < aiDistToFloorBeforeLanding ) {
				
				SetAIState( AIState.Landing );				
				
			}			
		}
		else if( aiState == AIState.Landing ) {
			
			if( IsAnyWheelTouchingFloor() ) {
				
				SetAIState( AIState.Driving );
				
			}
			else {
				
				//match rotation with floor angle...
				//angles!
				float carAngle = (rigidBody.rotation * Mathf.Deg2Rad);
				
				//get dot and flip back if needed...
				Vector2 carForward = new Vector2( Mathf.Cos( carAngle ), Mathf.Sin( carAngle ) );
				
				Vector2 dir = Vector2.up;
				
				float dot = Vector2.Dot( carForward, dir );
				
				if( dot < 0.0f ) {
					downL = true;
				}
				else {
					downR = true;
				}
				
				//get the floor angle...
				float floorAngle = Mathf.Atan2( currentFloorNormal.y, currentFloorNormal.x ) * Mathf.Rad2Deg - 90.0f;
				
				rigidBody.rotation = floorAngle;
				
			}
			
		}
		
		
	}
	//--------
	public void OnDrawGizmos()
	{
		
		Vector3 ctr = rigidBody.centerOfMass;
		
		GizmoHelper.DrawMarker( gameObject, ctr );
		
		ctr += new Vector3( 0.0f, 0.5f, 0.0f );
		
		if( doAIGenerator ) {
			
			Color c = Color.white;
			
			// The landing threshold line turns red once the floor is within that distance.
			if( requiredDistanceToFloor < aiDistToFloorBeforeLanding ) {
				c = Color.red;
			}
			
			GizmoHelper.DrawLine( ctr, ctr + (new Vector3( 0.0f, -aiDistToFloorBeforeLanding, 0.0f )), c );
			
			GizmoHelper.Label( transform.position + new Vector3( 0.0f, 2.0f, 0.0f ), aiState.ToString() );
			
		}
		
	}
	//--------
	
}
