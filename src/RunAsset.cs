using UnityEngine;
using System;
using AdvancedInspector;
using System.Collections.Generic;

/// <summary>
/// A recorded run. It holds position samples (items), an optional subsampled copy (crunchedItems)
/// and timed events.
/// </summary>
[System.Serializable]
public class RunAsset : ScriptableObject
{
	public int version;
	public string carName;
	public string levelName;
	public string fileName;
	public string dateTime;
	public List<RunItem> items;
	public List<RunItem_Crunched> crunchedItems;
	public List<RunEvent> events;

	[Inspect][ReadOnly]
	public bool isCrunched;

	[Inspect][ReadOnly]
	private int itemsLength;
	
	[Inspect][ReadOnly]	
	private int crunchedItemsLength;
	
	[Inspect][ReadOnly]
	private int itemsSize;

	[Inspect][ReadOnly]
	private int crunchedItemsSize;

	[Inspect][ReadOnly]
	private string aiTime;

	[Inspect]
	public void Stats()
	{
		this.itemsLength = this.items.Count;
		this.crunchedItemsLength = this.crunchedItems.Count;
		
		// Marshal.SizeOf gives the unmanaged struct size, so this is an estimate, not the
		// serialized size.
		this.itemsSize = this.items.Count * System.Runtime.InteropServices.Marshal.SizeOf(typeof(RunItem) );
		this.crunchedItemsSize = this.crunchedItems.Count * System.Runtime.InteropServices.Marshal.SizeOf(typeof(RunItem_Crunched) );

		aiTime = TNUtils.FloatToTimeString(GetTotalTime(), TNUtils.TimeStringFormat.Format_0_00_0);
	}
	
	public RunAsset Clone()
	{
		RunAsset clone = ScriptableObject.CreateInstance<RunAsset>();
				
		clone.version = this.version;
		clone.carName = this.carName;
		clone.levelName = this.levelName;
		clone.fileName = this.fileName;
		clone.dateTime = this.dateTime;
		clone.crunchedItems = new List<RunItem_Crunched>();
		
		clone.items = new List<RunItem>();
		foreach(RunItem item in this.items)
		{
			clone.items.Add(item.Clone());
		}
		foreach(RunItem_Crunched item in this.crunchedItems)
		{
			clone.crunchedItems.Add(item.Clone());
		}
		clone.events = new List<RunEvent>();
		foreach(RunEvent evt in this.events)
		{
			clone.events.Add(evt.Clone());
		}
		return clone;
	}

	public RunAsset SaveCrunchedVersion(int sampleRate)
	{
		RunAsset newRunAsset = Clone();
		newRunAsset.CreateCrunchedVersion(sampleRate);
		newRunAsset.items = new List<RunItem>();
		newRunAsset.isCrunched = true;
#if UNITY_EDITOR
		UnityEditor.AssetDatabase.CreateAsset(newRunAsset, "Assets/Runs/Crunched/" + newRunAsset.fileName);
#endif
		
		return newRunAsset;
	}
	
	public void CreateCrunchedVersion(int sampleRate)
	{
		int origLength = items.Count;
		crunchedItems = new List<RunItem_Crunched>();
		int counter = 0;
		for(int i = 0; i < origLength; i++)
		{
			// Keeps every sampleRate-th item plus the last one. With 10 items and a rate of 4, it
			// keeps indices 0, 4, 8 and 9. A rate of 1 or less keeps every item.
			if((counter == 0) || (i == origLength - 1) )
			{
				RunItem_Crunched item;
				item = new RunItem_Crunched();
				item.FromRunItem(items[i]);
				crunchedItems.Add(item);
			}
			counter++;
			if(counter >= sampleRate)
			{
				counter = 0;
			}
		}
		DoSetDirty();
	}
	
	private void DoSetDirty()
	{
#if UNITY_EDITOR
		UnityEditor.EditorUtility.SetDirty(this);
#endif
	}

	public float GetTotalTime()
	{
		// The first CrossedLine event gives the total time. Without one the result is 0.
		foreach(RunEvent evt in this.events)
		{
			if(evt.eventType == RunEvent.EventType.CrossedLine)
			{
				return evt.time;
			}
		}
		return 0f;
	}
	
	public string GetFileName()
	{
		return fileName;
	}
	
	public void Init(string _carName, string _levelName)
	{
		lastItemIndex = 0;
		this.version = 0;
		this.carName = _carName;
		this.levelName = _levelName;
		// The parts are year-dayOfYear-hour-minute-second with no zero padding.
		this.dateTime = DateTime.Now.Date.Year.ToString();
		this.dateTime += "-";
		this.dateTime += DateTime.Now.Date.DayOfYear.ToString();
		this.dateTime += "-";
		this.dateTime += DateTime.Now.Hour.ToString();
		this.dateTime += "-";
		this.dateTime += DateTime.Now.Minute.ToString();
		this.dateTime += "-";
		this.dateTime += DateTime.Now.Second.ToString();
		this.dateTime = this.dateTime.Replace(":", "_");
		this.dateTime = this.dateTime.Replace(" ", "_");
		this.dateTime = this.dateTime.Replace("/", "_");
		this.fileName = this.levelName + "__" + this.carName + "__" + this.dateTime;
		this.fileName = this.fileName.Replace(":", "_");
		this.fileName = this.fileName.Replace(" ", "_");
		this.fileName = this.fileName.Replace("/", "_");
		this.fileName = this.fileName.Replace("\\", "_");
		// Dots are replaced so the only dot left is the one in ".asset".
		this.fileName = this.fileName.Replace(".", "_");
		this.fileName = this.fileName.Replace(";", "_");
		this.fileName = this.fileName.Replace("'", "_");
		this.fileName += ".asset";
		this.items = new List<RunItem>();
		this.events = new List<RunEvent>();
	}
	
	public void AddItem(RunItem item)
	{
		// A copy is stored, so the caller may reuse its item.
		RunItem newItem = item.Clone();
		items.Add(newItem);
	}
	
	public void AddEvent(RunEvent evt)
	{
		RunEvent newEvt = evt.Clone();
		events.Add(newEvt);
	}
	
	public void StartRun()
	{
		// StartRun must be called before GetItemAtSeqential, because it picks the item list and
		// rewinds the search index.
		useCrunchedRuns = RunAssetManager.GetAsset().useCrunchedRuns;
		lastItemIndex = 0;
		foreach(RunEvent evt in events)
		{
			evt.InitForRun();
		}
	}
	
	private List<RunItem> GetItemsToUse()
	{
		return items;
	}
	
	public RunEvent GetEventAt(float time)
	{
		for(int i = 0; i < events.Count; i++)
		{
			RunEvent evt = events[i];
			// Returns at most one due event per call and marks it used. Call repeatedly until null
			// to get every due event. Events are only returned again after InitForRun.
			if((evt.hasBeenUsed == false) && (time >= evt.time))
			{
				evt.hasBeenUsed = true;
				return evt;
			}
		}
		return null;
	}
	
	public int lastItemIndex;
	private bool useCrunchedRuns;
	
	/// <summary>
	/// The search starts at lastItemIndex and only moves forward, so times must not decrease. A
	/// time before the first sample or past the end returns the last item. An empty list throws.
	/// </summary>
	public RunItem GetItemAtSeqential(float time)
	{
		if(useCrunchedRuns)
		{
			return GetItemAtSeqential_Crunched(time);
		}

		List<RunItem> itemsToUse = items;
		for(int i = lastItemIndex; i < itemsToUse.Count -1; i++)
		{
			if(time >= itemsToUse[i].time)
			{
				if(time < itemsToUse[i + 1].time )
				{
					// With samples at 1.0 and 1.5 and a time of 1.2, the fraction is 0.4.
					float lerpValue = TNUtils.ScaleTo(0f, 1f, itemsToUse[i].time, itemsToUse[i + 1].time, time);
					
					RunItem item = new RunItem();
					item.Lerp(itemsToUse[i], itemsToUse[i + 1], lerpValue);
					
					lastItemIndex = i;
					return item;
				}
			}
		}
		return items[items.Count -1];
	}
	
	public RunItem GetItemAtSeqential_Crunched(float time)
	{
		List<RunItem_Crunched> itemsToUse = crunchedItems;
		for(int i = lastItemIndex; i < itemsToUse.Count -1; i++)
		{
			if(time >= itemsToUse[i].time)
			{
				if(time < itemsToUse[i + 1].time )
				{
					float lerpValue = TNUtils.ScaleTo(0f, 1f, itemsToUse[i].time, itemsToUse[i + 1].time, time);
					
					RunItem item = new RunItem();
					item.Lerp(itemsToUse[i].ToRunItem(), itemsToUse[i + 1].ToRunItem(), lerpValue);
					
					lastItemIndex = i;
					return item;
				}
			}
		}
		return crunchedItems[crunchedItems.Count -1].ToRunItem();
	}
	
	public RunItem GetItemAtIndex(int index)
	{
		// Raw items take priority. Crunched items are used only when the raw list is empty.
		if(items.Count != 0)
		{
			RunItem item = items[index].Clone();
			return item;
		}
		else
		{
			return crunchedItems[index].ToRunItem();
		}
	}
}
