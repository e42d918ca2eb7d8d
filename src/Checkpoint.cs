using UnityEngine;

public class Checkpoint : MonoBehaviour
{
	// The furthest checkpoint passed so far; null until the first one is passed.
	private static Checkpoint currentCheckpoint = null;
	
	
	//--------
	void Awake()
	{
		
		GenericCollection<Checkpoint>.Add( this );
		
	}
	//--------
	void OnDestroy()
	{
		
		GenericCollection<Checkpoint>.Remove( this );
		
		if( currentCheckpoint == this ) {
			currentCheckpoint = null;
		}
		
	}
	//--------
	public static void StaticUpdate( float x )
	{
		
		foreach( Checkpoint checkpoint in GenericCollection<Checkpoint>.GetList() ) {
			
			float checkpointX = checkpoint.transform.position.x;
			
			if( checkpointX <= x ) {
				
				if( currentCheckpoint == null || checkpointX > currentCheckpoint.transform.position.x ) {
					
					currentCheckpoint = checkpoint;
					
				}
				
			}
			
		}
		
	}
	//--------
	public static void ResetToMarker( PlayerCar car )
	{
		
		// Before the first checkpoint the car is set upright where it is.
		if( currentCheckpoint != null ) {
			
			car.transform.position = currentCheckpoint.transform.position;
			
		}
		
		car.transform.rotation = Quaternion.identity;
		
		car.rigidBody.velocity = Vector2.zero;
		
		car.rigidBody.angularVelocity = 0.0f;
		
	}
	//--------
	
}
