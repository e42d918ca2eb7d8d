/*
 * Plays one music clip at a time through the object's AudioSource; Inst() gives the instance that
 * woke last, and null once any instance is destroyed.
 */
using UnityEngine;

public class MusicController : MonoBehaviour
{
	private static MusicController inst;
	
	private AudioSource source;
	
	
	//--------
	public static MusicController Inst()
	{
		return inst;
	}
	//--------
	void Awake()
	{
		
		inst = this;
		
		source = GetComponent<AudioSource>();
		
	}
	//--------
	void OnDestroy()
	{
		
		inst = null;
		
	}
	//--------
	public void StopMusic()
	{
		
		source.Stop();
		
	}
	//--------
	public void PlayMusic( AudioClip clip )
	{
		
		source.clip = clip;
		
		source.Play();
		
	}
	//--------
	
}
