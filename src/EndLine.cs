/*
 * Keeps each end line listed in GenericCollection from Awake until destruction.
 */
using UnityEngine;

public class EndLine : MonoBehaviour
{
	//--------
	void Awake()
	{
		
		GenericCollection<EndLine>.Add( this );
		
	}
	//--------
	void OnDestroy()
	{
		
		GenericCollection<EndLine>.Remove( this );
		
	}
	//--------
	
}
