/*
 * Car tuning shared by all cars, loaded from the "CarBaseProperties" resource on every GetAsset
 * call; the as-cast gives null when no resource of this type is found.
 */
using UnityEngine;

public class CarBaseProperties : ScriptableObject
{
	public float general_rotateDecel;
	public float general_rotateMinVel;

	public static CarBaseProperties GetAsset()
	{
		return Resources.Load("CarBaseProperties") as CarBaseProperties;
	}
}
