/*
 * A timed event in a recorded run, with one int, one float and one string slot for its data.
 */
using UnityEngine;

[System.Serializable]
public class RunEvent
{
	public enum EventType
	{
		Start,
		Jump,
		Land,
		BrakeLight,
		Scrape,
		ResetToCheckpoint,
		CrossedLine
	}

	public EventType eventType;
	public float time;
	public int intVar;
	public float floatVar;
	public string stringVar;
	public Vector3 pos;
	public bool hasBeenUsed;

	public RunEvent(EventType _eventType, float _time, int _intVar, float _floatVar, string _stringVar)
	{
		eventType = _eventType;
		time = _time;
		intVar = _intVar;
		floatVar = _floatVar;
		stringVar = _stringVar;
	}

	public RunEvent Clone()
	{
		// A shallow copy; the string is shared, and pos and hasBeenUsed are copied as they stand.
		return (RunEvent)MemberwiseClone();
	}

	public void InitForRun()
	{
		hasBeenUsed = false;
	}
}
