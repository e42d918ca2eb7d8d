/*
 * List of levels with difficulty and time bounds, kept in a ScriptableObject asset.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class LevelListAssetItem
{
	public string levelName;
	public float levelDifficulty;
	public float minLevelTime;
	public float maxLevelTime;
}

public class LevelListAsset : ScriptableObject
{
	public List<LevelListAssetItem> levels;

	public static LevelListAsset GetAsset()
	{
		// Gives null if no such asset is in Resources.
		return Resources.Load("LevelListAsset") as LevelListAsset;
	}

	public List<LevelListAssetItem> GetLevels()
	{
		return levels;
	}
}
