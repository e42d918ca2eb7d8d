/*
 * Tracks how long each wheel has been off the floor and turns completed airborne flips into turbo.
 * Update runs once per step with that step's time: while both wheels are up, it sums the body's
 * signed rotation. On landing it adds one turbo step per full turn, up to 20. While the car stays
 * on the floor, turbo falls by dt each step. InitForLevel must run before Update; body collisions
 * throw away the rotation counted so far, and OnBodyCollision also clears turbo.
 */
using UnityEngine;

public class CarStuntController
{
	public float backWheelUpTimer = 0.0f;
	
	public float frontWheelUpTimer = 0.0f;
	
	public float turboMultiplier = 0.0f;
	
	float maxTurboMultiplier = 20.0f;
	
	Rigidbody2D rigidBody;
	
	PlayerCarWheel wheelBack;
	
	PlayerCarWheel wheelFront;
	
	PlayerCar car;
	
	float lastRotation = 0.0f;
	
	// Degrees turned since both wheels left the floor, signed.
	float stuntRotation = 0.0f;
	
	/// <summary>
	/// True from the first step with both wheels up until the landing step scores the turns.
	/// </summary>
	bool wasInAir = false;
	
	
	//--------
	public void InitForLevel( Rigidbody2D _rigidBody, PlayerCarWheel _wheelBack, PlayerCarWheel _wheelFront, PlayerCar _car )
	{
		
		rigidBody = _rigidBody;
		
		wheelBack = _wheelBack;
		
		wheelFront = _wheelFront;
		
		car = _car;
		
		ResetAfterCheckpoint();
		
	}
	//--------
	public bool Update( float dt )
	{
		
		bool backOnFloor = wheelBack.IsOnFloor();
		
		bool frontOnFloor = wheelFront.IsOnFloor();
		
		if( backOnFloor ) {
			backWheelUpTimer = 0.0f;
		}
		else {
			backWheelUpTimer += dt;
		}
		
		if( frontOnFloor ) {
			frontWheelUpTimer = 0.0f;
		}
		else {
			frontWheelUpTimer += dt;
		}
		
		float rotation = rigidBody.rotation;
		
		// DeltaAngle takes the shortest signed step, so going from 179 to -179 adds +2 rather than
		// -358, which lets the running sum pass 360 across several steps.
		float deltaRotation = Mathf.DeltaAngle( lastRotation, rotation );
		
		lastRotation = rotation;
		
		bool isAnyWheelOnFloor = backOnFloor || frontOnFloor;
		
		if( !isAnyWheelOnFloor ) {
			
			stuntRotation += deltaRotation;
			
			wasInAir = true;
			
		}
		else if( wasInAir ) {
			
			// Landing: each full turn either way is worth one turbo step and a boost.
			int turns = (int)( Mathf.Abs( stuntRotation ) / 360.0f );
			
			for( int i = 0; i < turns; i++ ) {
				
				// The cap stops turbo from growing, but boost particles still play for every turn.
				turboMultiplier = Mathf.Min( turboMultiplier + 1.0f, maxTurboMultiplier );
				
				car.PlayBoostParticles();
				
			}
			
			stuntRotation = 0.0f;
			
			wasInAir = false;
			
		}
		else {
			
			turboMultiplier = Mathf.Max( turboMultiplier - dt, 0.0f );
			
		}
		
		// Tells the caller whether at least one wheel touches the floor.
		return isAnyWheelOnFloor;
		
	}
	//--------
	public void OnBodyCollisionImmediate()
	{
		
		// A flip cut short by a body hit earns nothing; wasInAir is left as it is, so the next
		// landing still closes the airtime.
		stuntRotation = 0.0f;
		
	}
	//--------
	public void OnBodyCollision()
	{
		
		OnBodyCollisionImmediate();
		
		turboMultiplier = 0.0f;
		
	}
	//--------
	public void ResetAfterCheckpoint()
	{
		
		backWheelUpTimer = 0.0f;
		
		frontWheelUpTimer = 0.0f;
		
		turboMultiplier = 0.0f;
		
		stuntRotation = 0.0f;
		
		wasInAir = false;
		
		// The current angle becomes the base for the next delta, so an angle from before the reset
		// isn't counted as rotation.
		lastRotation = rigidBody.rotation;
		
	}
	//--------
	
}
