/*
 * Holds a car's body renderer, recording icon and exhaust point for other car scripts.
 */
using UnityEngine;

public class CarAttachments : MonoBehaviour
{
	public SpriteRenderer bodyRenderer;
	
	public GameObject recordingIcon;
	
	public Transform exhaustPos;
	
}
