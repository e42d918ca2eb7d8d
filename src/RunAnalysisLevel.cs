/*
 * Gathers one level's recorded runs, looked up by levelName, and sums their times up as count,
 * minimum, maximum and mean.
 */
using UnityEngine;
using System.Collections.Generic;

public class RunAnalysisItem
{
	public string carName;
	public float time;
}

// The runs of one level and their times.
public class RunAnalysisLevel
{
	public string levelID;
	public string levelName;
	public List<RunAnalysisItem> runAnalysisItems;
	public int numRuns;
	public float minTime;
	public float maxTime;
	public float averageTime;
	public float levelTime; // seconds

	public void GetRuns()
	{
		runAnalysisItems = new List<RunAnalysisItem>();
		foreach(RunAsset r in RunAssetManager.GetAsset().GetRunsByLevel(levelName))
		{
			RunAnalysisItem item = new RunAnalysisItem();
			item.carName = r.carName;
			item.time = r.GetTotalTime();
			runAnalysisItems.Add(item);
		}
		numRuns = runAnalysisItems.Count;
		// With no runs all three stay 0 and the loop never divides by numRuns.
		minTime = 0f;
		maxTime = 0f;
		averageTime = 0f;
		for(int i = 0; i < numRuns; i++)
		{
			float t = runAnalysisItems[i].time;
			minTime = (i == 0) ? t : Mathf.Min(minTime, t);
			maxTime = (i == 0) ? t : Mathf.Max(maxTime, t);
			// The mean is built piece by piece: times 10 and 14 give 5 + 7 = 12.
			averageTime += t / numRuns;
		}
		levelTime = averageTime;
	}
}
