using UnityEngine;
using AdvancedInspector;
using System.Collections.Generic;

/// <summary>
/// An editor database of runs, loaded from Resources, with tools to analyse runs, list missing runs
/// and derive difficulty targets.
/// </summary>
[CreateAssetMenuAttribute]
public class RunAssetManager : ScriptableObject, IDataChanged
{
	[Inspect]
	[GroupAttribute("LevelDifficulty")]
	[SerializeField]
	private float minDifficulty;

	[Inspect]
	[GroupAttribute("LevelDifficulty")]
	[SerializeField]
	private float maxDifficulty = 1f;

	[Inspect]
	[GroupAttribute("LevelDifficulty")]
	[SerializeField]
	private float difficultyTimeOffsetA;

	[Inspect]
	[GroupAttribute("LevelDifficulty")]
	[SerializeField]
	private float difficultyTimeOffsetB;
	
	[Inspect]
	[GroupAttribute("LevelDifficulty")]
	[SerializeField]
	private float difficultyTimeRange;

	[Inspect]
	[GroupAttribute("LevelDifficulty")]
	[SerializeField]
	private AnimationCurve difficultyCurve;
	
	private bool levelDifficultyHasBeenCalculated;
	private string levelDifficultyResult = "not set";

	public event GenericEventHandler OnDataChanged;
	
	[GroupAttribute("LevelDifficulty")]
	[Help("GetLevelDifficultyResult")]
	[Inspect]
	private void CalculateLevelDifficulty()
	{
		DoCalculateLevelDifficulty();
	}
	
	[SerializeField]
	private List<string> foldersToScan;
	
	[SerializeField]
	[ReadOnly]
	private List<RunAsset> runAssets;

	[SerializeField]
	[ReadOnly]
	[GroupAttribute("Crunch")]
	private List<RunAsset> crunchedRunAssets;

	[GroupAttribute("Crunch")]
	[SerializeField]
	public bool useCrunchedRuns;
	
	[Inspect]
	[GroupAttribute("Crunch")]
	[SerializeField]
	private int crunchSampleRate;

	/// <summary>
	/// The button only appears after the difficulty has been calculated.
	/// </summary>
	[Inspect("HasDifficultyBeenCalculated")]
	[GroupAttribute("LevelDifficulty")]
	private void SetLevelDifficulty()
	{
		DoSetLevelDifficulty();
	}

	private bool HasDifficultyBeenCalculated()
	{
		return levelDifficultyHasBeenCalculated;
	}

	private HelpItem GetLevelDifficultyResult()
	{
		HelpItem item = new HelpItem(HelpType.Info, this.levelDifficultyResult);
		return item;
	}
	
	[Descriptor(0.8f, 1f, 0.8f)]
	[Help(HelpType.Info, HelpPosition.BelowMember, "Use this to rebuild the runs database after adding or deleting the actual run files themselves" )]
	[Inspect]
	private void ScanFolderList()
	{
		this.runAssets = new List<RunAsset>();
		this.ScanFolders();
		if(this.OnDataChanged != null)
		{
			this.OnDataChanged();
		}
		DoSetDirty();
	}
	
	[Descriptor(1f, 0.8f, 0.8f)]
	[Help(HelpType.Info, HelpPosition.BelowMember, "For final builds, this creates crunched versions for the entire database" )]
	[Inspect]
	[GroupAttribute("Crunch")]
	private void CreateCrunchedVersions()
	{
		this.ScanFolders();
		CreateCrunched();
		// After crunching, the raw list is emptied, so GetRunsByLevel returns nothing unless
		// useCrunchedRuns is set.
		this.runAssets = new List<RunAsset>();
		this.DoSetDirty();
	}
	
	[Inspect]
	[GroupAttribute("Crunch")]
	[Help("GetAnalyseCrunchedRunsResult")]
	private void AnalyseCrunchedRuns()
	{	
		DoAnalyseCrunchedRuns();
	}
	
	private string crunchedRunAnalysisResult = "Unanlysed";
	private HelpItem GetAnalyseCrunchedRunsResult ()
	{
		HelpItem item = new HelpItem (HelpType.Info, this.crunchedRunAnalysisResult);						
		return item;
	}
	
	[Help("GetAnalyseRunsResult")]
	[Inspect]
	private void AnalyseRuns()
	{	
		DoAnalyseRuns();
	}
	
	[Help("GetMissingRunsResult")]
	[Inspect]
	private void ShowMissingRuns()
	{	
		DoShowMissingRuns();
	}
	
	private string runAnalysisResult = "Unanlysed";
	private HelpItem GetAnalyseRunsResult ()
	{
		HelpItem item = new HelpItem (HelpType.Info, this.runAnalysisResult);						
		return item;
	}
	
	[Inspect]
	private void ClearAssetList()
	{	
		this.runAssets = new List<RunAsset>();
		this.DoSetDirty();
	}
	
	[Inspect]
	private void ClearCrunchedAssetList()
	{
		this.crunchedRunAssets = new List<RunAsset>();
		this.DoSetDirty();
	}

	public void ScanFolders()
	{	
#if UNITY_EDITOR
		foreach(string guid in UnityEditor.AssetDatabase.FindAssets("t:RunAsset", foldersToScan.ToArray()))
		{
			RunAsset r = UnityEditor.AssetDatabase.LoadAssetAtPath<RunAsset>(UnityEditor.AssetDatabase.GUIDToAssetPath(guid));
			if(!runAssets.Contains(r))
			{
				runAssets.Add(r);
			}
		}
#endif
	}
	
	private void CreateCrunched()
	{
		crunchedRunAssets = new List<RunAsset>();
		foreach(RunAsset r in runAssets)
		{
			crunchedRunAssets.Add(r.SaveCrunchedVersion(crunchSampleRate));
		}
	}
	
	public static RunAssetManager GetAsset()
	{
		// Returns null if no "RunAssetManager" asset exists in Resources.
		RunAssetManager asset = Resources.Load("RunAssetManager") as RunAssetManager;
		return asset;
	}
	
	private void DoSetDirty()
	{
#if UNITY_EDITOR
		UnityEditor.EditorUtility.SetDirty(this);
#endif
	}

	public List<RunAsset> GetRunsByLevel(string levelName)
	{
		List<RunAsset> runs = new List<RunAsset>();

		if(this.useCrunchedRuns == true)
		{
			foreach(RunAsset r in this.crunchedRunAssets )
			{
				if(r.levelName == levelName)
				{
					runs.Add(r);
				}
			}
		}
		else
		{
			foreach(RunAsset r in this.runAssets )
			{
				if(r.levelName == levelName)
				{
					runs.Add(r);
				}
			}
		}
		return runs;
	}

	private List<RunAnalysisLevel> GetAnalysisLevels()
	{
		List<RunAnalysisLevel> levels = new List<RunAnalysisLevel>();
		List<LevelListAssetItem> levelNames = LevelListAsset.GetAsset().GetLevels();
		// Level IDs are 1-based, in level list order.
		int counter = 1;
		foreach(LevelListAssetItem item in levelNames)
		{
			RunAnalysisLevel l = new RunAnalysisLevel();
			l.levelID = "level" + counter++;
			l.levelName = item.levelName;
			l.GetRuns();
			levels.Add(l);
		}
		return levels;
	}

	private void DoShowMissingRuns()
	{
		string str = string.Empty;
		List<RunAnalysisLevel> levels = GetAnalysisLevels();
		List<UnlockItem> items = UnlockSystemDatabase.GetAsset().GetItemsByType(UnlockSystemDatabase.UnlockItemType.Car);
		LevelListAsset levelList = LevelListAsset.GetAsset();
		foreach(LevelListAssetItem levelItem in levelList.GetLevels())
		{
			foreach(RunAnalysisLevel l in levels)
			{
				if(l.levelName == levelItem.levelName)
				{
					foreach(UnlockItem it in items)
					{
						bool hasAsset = false;
						foreach(RunAnalysisItem ai in l.runAnalysisItems)
						{
							// A run counts for a car when its carName equals the car's carID.
							if(ai.carName == it.carID )
							{
								hasAsset = true;
							}
						}
						if(hasAsset == false)
						{
							// One line per level and car pair that has no run.
							str += levelItem.levelName + " : " + it.carID;
							str += "\n";
						}
					}
				}
			}
		}

		this.missingRunsResult = str;
	}
	
	private List<RunAnalysisLevel> DoAnalyseRuns()
	{
		List<RunAnalysisLevel> levels = GetAnalysisLevels();
		string result = string.Empty;

		foreach(RunAnalysisLevel l in levels)
		{
			result += l.levelID + "[" + l.levelName + "] [num:" + l.numRuns + "] : ";
			result += "min:" + TNUtils.FloatToTimeString(l.minTime, TNUtils.TimeStringFormat.Format_0_0);
			result += " ";
			result += "max:" + TNUtils.FloatToTimeString(l.maxTime, TNUtils.TimeStringFormat.Format_0_0);
			result += " ";
			result += "average:" + TNUtils.FloatToTimeString(l.averageTime, TNUtils.TimeStringFormat.Format_0_0);
			result += " ";
			result += "\n";
		}
		runAnalysisResult = result;
		return levels;
	}
	private string missingRunsResult = "Unanlysed";
	private HelpItem GetMissingRunsResult ()
	{
		HelpItem item = new HelpItem (HelpType.Info, this.missingRunsResult);						
		return item;
	}
	
	private void DoSetLevelDifficulty()
	{
		foreach(LevelListAssetItem item in LevelListAsset.GetAsset().GetLevels())
		{
			LevelDifficultyLevel l = GetlevelDifficultyLevelByLevelName(item.levelName);
			if(l != null)
			{
				item.levelDifficulty = l.levelDifficulty;
				item.minLevelTime = l.minLevelTime;
				item.maxLevelTime = l.maxLevelTime;
			}
		}
#if UNITY_EDITOR
		UnityEditor.EditorUtility.SetDirty(LevelListAsset.GetAsset());
#endif
	}
	
	public void DataChanged()
	{
	}

	private List<LevelDifficultyLevel> ldls;

	private LevelDifficultyLevel GetlevelDifficultyLevelByLevelName(string levelName)
	{
		if(this.ldls == null)
		{
			return null;
		}
		foreach(LevelDifficultyLevel l in ldls)
		{
			if(l.levelName == levelName)
			{
				return l;
			}
		}
		return null;
	}

	private void DoCalculateLevelDifficulty()
	{
		this.ldls = new List<LevelDifficultyLevel>();
		// Set first so the SetLevelDifficulty button becomes visible.
		this.levelDifficultyHasBeenCalculated = true;
		List<RunAnalysisLevel> analysisLevels = this.DoAnalyseRuns();
		string str = string.Empty;
		for(int i = 0; i < analysisLevels.Count; i++)
		{
			LevelDifficultyLevel l = new LevelDifficultyLevel();

			RunAnalysisLevel r = analysisLevels[i];
			l.levelID = r.levelID;
			l.levelName = r.levelName;
			// Spreads the levels evenly over 0 to 1 in list order. Five levels give 0, 0.25, 0.5,
			// 0.75 and 1. A single level sits at 0.
			float xVal = analysisLevels.Count > 1 ? (1f/ (analysisLevels.Count - 1)) * i : 0f;

			float curveVal = this.difficultyCurve.Evaluate(xVal);
			l.levelDifficulty = TNUtils.ScaleTo(minDifficulty, maxDifficulty, 0f, 1f, curveVal);
			// Level time in minutes. A 90 s level gives 1.5.
			l.lengthFactor = (1f / 60f) * r.levelTime;
			// Difficulty 0 maps to offset B and difficulty 1 maps to offset A. The offset then
			// grows with level length.
			l.timeOffset = TNUtils.ScaleTo(difficultyTimeOffsetB, difficultyTimeOffsetA, 0f, 1f, l.levelDifficulty);
			l.timeOffset *= (l.lengthFactor);
			// A window of width difficultyTimeRange centred on average plus offset. An average of
			// 60, offset of -3 and range of 4 give 55 to 59.
			l.minLevelTime = r.averageTime + l.timeOffset - (difficultyTimeRange * 0.5f);
			l.maxLevelTime = r.averageTime + l.timeOffset + (difficultyTimeRange * 0.5f);
			str += r.levelID 
				+ "\tdiff:" + l.levelDifficulty.ToString("#.##") 
				+ "\ttOff:" + l.timeOffset.ToString("#.#")
				+ "\tlenF:" + l.lengthFactor.ToString("#.#")
				+ "\ttimes:" + l.minLevelTime.ToString("#.##") + " : " + l.maxLevelTime.ToString("#.##");
			str += "\n";
			this.ldls.Add(l);
		}
		levelDifficultyResult = str;
	}
	
	private void DoAnalyseCrunchedRuns()
	{
		// lowest starts high and ends as the per-field result printed under MIN. highest starts low
		// and is printed under MAX.
		RunItem_Crunched lowest = new RunItem_Crunched();
		lowest.SetHighValues();

		RunItem_Crunched highest = new RunItem_Crunched();
		highest.SetLowValues();
		
		foreach(RunAsset r in this.crunchedRunAssets)
		{
			foreach(RunItem_Crunched ri in r.crunchedItems)
			{
				lowest.CompareLowerThan(ri);
				highest.CompareHigherThan(ri);
			}
		}

		string result = string.Empty;
		result += "MIN:\n";
		result += lowest.GetStringInfo();
		result += "MAX:\n";
		result += highest.GetStringInfo();
		
		this.crunchedRunAnalysisResult = result;
	}
}
