/*
 * Replays a recorded RunAsset as an opponent that physics does not move. InitFromGenerator turns a
 * spawned car prefab into an AI car and must come first, since it sets the run; StartRace then
 * rewinds the run. From then on, FixedUpdate advances a playback clock and copies the body, wheel
 * and shadow poses for that time from the run. Events due by the clock light the brakes, spawn
 * dust, sparks and reset effects, or report the line crossing to the level controller. The car
 * turns Finished once the clock passes the last item's time.
 */
using UnityEngine;

public class AICar : BaseCar
{
	[SerializeField]
	private PlayerCarWheel wheelBack;
	
	[SerializeField]
	private PlayerCarWheel wheelFront;
	
	private CarBrakelightController brakeLightController;
	
	private CarShadow shadow;
	
	private RunAsset run;
	
	/// <summary>
	/// Seconds of playback since StartRace; it advances only while the car is InPlay or
	/// CrossedLine.
	/// </summary>
	float runTime = 0.0f;
	
	/// <summary>
	/// Time of the last recorded item; once runTime passes it, the car is Finished.
	/// </summary>
	float lastItemTime = 0.0f;
	
	
	//--------
	void OnDestroy()
	{
		// Leaves both collections that InitFromGenerator joined.
		GenericCollection<AICar>.Remove( this );
		GenericCollection<BaseCar>.Remove( this );
	}
	//--------
	public void InitFromGenerator( RunAsset _run, int _zorder )
	{
		
		run = _run;
		
		isPlayer = false;
		
		//Destroy the player script...
		Destroy( GetComponent<PlayerCar>() );
		
		// The run moves the car, so physics must leave the bodies alone.
		wheelBack.isAI = true;
		wheelFront.isAI = true;
		
		GetComponent<Rigidbody2D>().isKinematic = true;
		wheelBack.GetComponent<Rigidbody2D>().isKinematic = true;
		wheelFront.GetComponent<Rigidbody2D>().isKinematic = true;
		
		// Offsets every sprite, hidden ones included, by the z-order the controller chose (-10 for
		// the first AI, -20 for the next, and so on).
		SetSpriteRenderZorder( _zorder );
		
		brakeLightController = GetComponent<CarBrakelightController>();
		
		brakeLightController.InitFromCar();
		
		GetComponent<CarAttachments>().recordingIcon.SetActive( false );
		
		shadow = GetComponentInChildren<CarShadow>();
		
		shadow.InitFromCar();
		
		// The car stays here until StartRace, and FixedUpdate only counts stateTimer in the
		// meantime.
		state = State.WaitingToStart;
		
		stateTimer = 0.0f;
		
		// Joining both lists lets the controller rank this car and lets StartAllAI find it.
		GenericCollection<AICar>.Add( this );
		GenericCollection<BaseCar>.Add( this );
		
	}
	//--------
	public void StartRace()
	{
		
		run.StartRun();
		
		runTime = 0.0f;
		
		// A crunched run has no raw items left; GetItemAtIndex then reads the crunched ones.
		int numItems = run.items.Count;
		
		if( numItems == 0 ) {
			numItems = run.crunchedItems.Count;
		}
		
		// The run needs at least one item; for example, 120 items means item 119's time ends the
		// playback.
		lastItemTime = run.GetItemAtIndex( numItems - 1 ).time;
		
		state = State.InPlay;
		
		stateTimer = 0.0f;
		
	}
	//--------
	void FixedUpdate()
	{
		
		// stateTimer counts in every state, including WaitingToStart and Finished.
		stateTimer += Time.deltaTime;
		
		if( state != State.InPlay && state != State.CrossedLine ) {
			return;
		}
		
		runTime += Time.deltaTime;
		
		RunItem item = run.GetItemAtSeqential( runTime );
		
		transform.position = item.position;
		transform.rotation = item.rotation;
		
		wheelBack.transform.position = item.wheel0_position;
		wheelBack.transform.rotation = item.wheel0_rotation;
		
		wheelFront.transform.position = item.wheel1_position;
		wheelFront.transform.rotation = item.wheel1_rotation;
		
		wheelBack.UpdateFromCar();
		wheelFront.UpdateFromCar();
		
		shadow.UpdateFromRunItem( item );
		
		RunEvent evt;
		
		// Fires every event due by runTime in this one step, so a step that spans several events
		// handles them all, in the order GetEventAt returns them.
		while( (evt = run.GetEventAt( runTime )) != null ) {
			
			if( evt.eventType == RunEvent.EventType.CrossedLine ) {
				
				state = State.CrossedLine;
				
				stateTimer = 0.0f;
				
				AtomicRallyLevelController.Inst().CarCrossedLine( this );
				
			}
			else if( evt.eventType == RunEvent.EventType.BrakeLight ) {
				
				// intVar 1 turns the lights on; any other value turns them off.
				brakeLightController.SetVisible( evt.intVar == 1 );
				
			}
			else if( evt.eventType == RunEvent.EventType.Land ) {
				
				wheelBack.GenerateLandedParticle( evt.pos, evt.floatVar );
				
			}
			else if( evt.eventType == RunEvent.EventType.Scrape ) {
				
				// One spark prefab is picked at random from the holder's list and placed at the
				// event's position.
				Instantiate( TNRandom.RandTInList<GameObject>( GlobalDataAsset.GetAsset().prefabHolder.sparksPrefabs ), evt.pos, Quaternion.identity );
				
			}
			else if( evt.eventType == RunEvent.EventType.ResetToCheckpoint ) {
				
				Instantiate( GlobalDataAsset.GetAsset().prefabHolder.carResetPrefab, transform.position, Quaternion.identity );
				
			}
			
		}
		
		// The check is strictly greater, so the car still plays at exactly the last item's time.
		if( runTime > lastItemTime ) {
			
			state = State.Finished;
			
			stateTimer = 0.0f;
			
		}
		
	}
	//--------
	
}
