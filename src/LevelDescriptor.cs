/*
 * Component that carries a level name on a game object.
 */
using UnityEngine;

public class LevelDescriptor : MonoBehaviour
{
	public string levelName;
	
}
