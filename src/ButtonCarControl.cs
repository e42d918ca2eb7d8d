/*
 * Forwards pointer down and up on this UI element to the single registered PlayerCar as a press
 * and a release of its Control, so a PlayerCar has to be registered when the button is touched.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ButtonCarControl : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
	public enum Control
	{
		Up,
		Down,
		Left,
		Right,
		Jump
	}
	
	public Control control;
	
	
	//--------
	public void OnPointerDown( PointerEventData eventData )
	{
		
		GenericCollection<PlayerCar>.GetSingleItem().ButtonPressed( control );
		
	}
	//--------
	public void OnPointerUp( PointerEventData eventData )
	{
		
		GenericCollection<PlayerCar>.GetSingleItem().ButtonReleased( control );
		
	}
	//--------
	
}
