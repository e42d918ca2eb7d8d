using UnityEngine;

public class MissionController
{
	PlayerCar car;
	
	
	//--------
	public void InitForLevel( PlayerCar _car )
	{
		
		car = _car;
		
	}
	//--------
	public void UpdateFromPlayer( float dt )
	{
		
		// No mission rules exist, so there is nothing to check.
		
	}
	//--------
	
}
