/*
 * Random helpers over Unity's Random.
 */
using UnityEngine;
using System.Collections.Generic;

public static class TNRandom
{
	public static float RandBetweenFloat(float a, float b)
	{
		return Random.Range(Mathf.Min(a, b), Mathf.Max(a, b));
	}

	public static T RandTInList<T>(List<T> list)
	{
		// The int Range excludes Count, so every element can come back.
		return list[Random.Range(0, list.Count)];
	}
}
