/*
 * Shows a button with the seconds left and, when pressed, asks the car given to SetActive to
 * reset.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_ButtonRestartAtCheckpoint : MonoBehaviour
{
	[SerializeField]
	private Button button;
	
	[SerializeField]
	private Text text;
	
	private PlayerCar car;
	
	
	//--------
	void Awake()
	{
		
		button.onClick.AddListener( OnButtonPressed );
		
	}
	//--------
	public void SetActive( PlayerCar _car, float secondsLeft )
	{
		
		car = _car;
		
		gameObject.SetActive( true );
		
		// Rounded up: 2.1 seconds shows 3.
		text.text = Mathf.CeilToInt( secondsLeft ).ToString();
		
	}
	//--------
	public void SetInactive()
	{
		
		gameObject.SetActive( false );
		
	}
	//--------
	void OnButtonPressed()
	{
		
		// SetActive must come first, or car is null.
		car.ResetOnRoofButtonPressed();
		
	}
	//--------
	
}
