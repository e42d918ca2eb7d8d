/*
 * Counts down countdownTime seconds from Start, then sets the static CanStartRace true; Start
 * resets it to false first.
 */
using UnityEngine;

public class StartLights : MonoBehaviour
{
	public static bool CanStartRace = false;
	
	[SerializeField]
	private float countdownTime = 3.0f;
	
	private float timer = 0.0f;
	
	
	//--------
	void Start()
	{
		
		CanStartRace = false;
		
		timer = countdownTime;
		
	}
	//--------
	void Update()
	{
		
		timer -= Time.deltaTime;
		
		if( timer <= 0.0f ) {
			
			CanStartRace = true;
			
		}
		
	}
	//--------
	
}
