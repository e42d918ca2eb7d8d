using UnityEngine;

public class BaseCar : MonoBehaviour
{
	public enum State
	{
		WaitingToStart,
		InPlay,
		Resetting,
		CrossedLine,
		Finished
	}
	
	public CarProperties carProperties;
	
	public int bodySkinIndex = 0;
	
	public bool isPlayer = false;
	
	public State state = State.WaitingToStart;
	
	public float stateTimer = 0.0f;
	
	public int resetState = 0;
	
	public float resetTimer = 0.0f;
	
	
	//--------
	public void SetSpriteRenderZorder( int zorder )
	{
		
		// Hidden parts (brake lights, recording icon) are offset too, so they keep their order
		// when shown.
		foreach( SpriteRenderer spriteRenderer in GetComponentsInChildren<SpriteRenderer>( true ) ) {
			
			spriteRenderer.sortingOrder += zorder;
			
		}
		
	}
	//--------
	
}
