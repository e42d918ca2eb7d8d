/*
 * Per-car tuning data: physics values, wheelie limits, AI probabilities and named stats with one
 * value per upgrade level, looked up by GetStat.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class CarPropertiesStat
{
	public string name;
	public List<float> values; // one per upgrade level
}

public class CarProperties : ScriptableObject
{
	public int carIndex;
	public List<Sprite> bodySkins;
	public AudioClip carMusicClip;
	public float angularDrag;
	public float linearDrag;
	public float bodyDensity;
	public float wheelMass;
	public float dampingRatio;
	public float frequency;
	public float angle;
	public Vector2 centerOfMassOffset;
	public float rearWheelieAngle;
	public float rearWheelieValue;
	public float frontWheelieAngle;
	public float frontWheelieValue;
	public float AI_jumpProbabilty;
	public float AI_airStuntLR;
	public float AI_floorStuntLR;
	public float AI_floorStuntProbability;
	public float AI_floorStuntStopProbability;
	public float AI_airStuntProbability;
	public List<CarPropertiesStat> stats;

	/// <summary>
	/// Returns the value of the first stat whose name matches exactly, indexed by upgradeLevel,
	/// which must lie within that stat's list. An unknown name returns 0. For example, the demo's
	/// first car gives 18 for GetStat("TopSpeed", 0).
	/// </summary>
	public float GetStat(string statName, int upgradeLevel)
	{
		foreach(CarPropertiesStat stat in stats)
		{
			if(stat.name == statName)
			{
				return stat.values[upgradeLevel];
			}
		}
		return 0f;
	}
}
