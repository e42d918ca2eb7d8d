/*
 * Global tuning values and effect prefabs, kept in a ScriptableObject asset.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PrefabHolder
{
	public GameObject carAudioPrefab;
	public GameObject carResetPrefab;
	public GameObject carBoostPrefab;
	public List<GameObject> sparksPrefabs;
	public List<GameObject> wheelLandedPrefabs; // one per zone
}

public class GlobalDataAsset : ScriptableObject
{
	public PrefabHolder prefabHolder;
	public float maxTimeOnRoofBeforeFriction;
	public float onRoofFriction;
	public float timeOnRoofBeforeButton;
	public float maxTimeOnRoofBeforeReset;

	public static GlobalDataAsset GetAsset()
	{
		// Gives null if no asset of that name is in a Resources folder, or if it is of another
		// type.
		return Resources.Load("GlobalDataAsset") as GlobalDataAsset;
	}
}
