/*
 * One AudioPlayer slot per car sound; DemoLevel fills every public instance field here by
 * reflection and names each sound object after its field.
 */
using UnityEngine;

public class CarSoundHolder : MonoBehaviour
{
	public AudioPlayer engineStart;
	
	public AudioPlayer horn;
	
	public AudioPlayer engine;
	
	public AudioPlayer brake;
	
	public AudioPlayer jump;
	
	public AudioPlayer crossedLine;
	
	public AudioPlayer turboBoost;
	
	public AudioPlayer hitScenery;
	
}
