using UnityEngine;
using UnityEngine.UI;

public class HUDControllerScript : MonoBehaviour
{
	public static HUDControllerScript Script;
	
	public Text levelTimerText;
	
	public UI_ButtonRestartAtCheckpoint restartAtCheckpointButton;
	
	// The part of the HUD that ToggleVisible shows and hides.
	[SerializeField]
	private GameObject visibleRoot;
	
	
	//--------
	void Awake()
	{
		
		Script = this;
		
	}
	//--------
	public void ToggleVisible()
	{
		
		visibleRoot.SetActive( !visibleRoot.activeSelf );
		
	}
	//--------
	
}
