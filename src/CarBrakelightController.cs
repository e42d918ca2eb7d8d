/*
 * Shows or hides the brake-light object and keeps isVisible matching it; InitFromCar starts them
 * off.
 */
using UnityEngine;

public class CarBrakelightController : MonoBehaviour
{
	[SerializeField]
	private GameObject lights;
	
	public bool isVisible = false;
	
	
	//--------
	public void InitFromCar()
	{
		
		SetVisible( false );
		
	}
	//--------
	public void SetVisible( bool visible )
	{
		
		isVisible = visible;
		
		lights.SetActive( visible );
		
	}
	//--------
	
}
