/*
 * Marks a point in the level with an AI command type (Jump is the only one) and keeps itself in
 * GenericCollection<AI_CommandBase> from Awake to OnDestroy.
 */
using UnityEngine;

public class AI_CommandBase : MonoBehaviour
{
	public enum Type
	{
		Jump
	}
	
	public Type type = Type.Jump;
	
	[HideInInspector]
	public bool hasDoneAction = false;
	
	
	//--------
	void Awake()
	{
		
		GenericCollection<AI_CommandBase>.Add( this );
		
	}
	//--------
	void OnDestroy()
	{
		
		GenericCollection<AI_CommandBase>.Remove( this );
		
	}
	//--------
	
}
