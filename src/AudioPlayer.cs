/*
 * Drives a sibling AudioSource: each frame, and on Play, it sets the source's volume to volume
 * times externalVolume. SetEngineValue maps an engine value onto pitch.
 */
using UnityEngine;

public class AudioPlayer : MonoBehaviour
{
	[SerializeField]
	private float volume = 1.0f;
	
	[SerializeField]
	private float lowPitch = 1.0f;
	
	[SerializeField]
	private float highPitch = 2.0f;
	
	[HideInInspector]
	public float externalVolume = 1.0f;
	
	private AudioSource source;
	
	
	//--------
	void Awake()
	{
		
		source = GetComponent<AudioSource>();
		
	}
	//--------
	void Update()
	{
		
		source.volume = volume * externalVolume;
		
	}
	//--------
	public void Play()
	{
		
		source.volume = volume * externalVolume;
		
		source.Play();
		
	}
	//--------
	public void SetEngineValue( float value )
	{
		
		// Mathf.Lerp clamps value to 0..1, so with the defaults 0 gives pitch 1, 0.5 gives 1.5 and
		// 1 or more gives 2.
		source.pitch = Mathf.Lerp( lowPitch, highPitch, value );
		
	}
	//--------
	
}
