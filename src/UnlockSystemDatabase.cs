/*
 * Unlockable items, each tied to a car ID, kept in a ScriptableObject loaded from Resources.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UnlockItem
{
	public UnlockSystemDatabase.UnlockItemType type;
	public string carID;
}

public class UnlockSystemDatabase : ScriptableObject
{
	public enum UnlockItemType
	{
		Car
	}

	public List<UnlockItem> items;

	public static UnlockSystemDatabase GetAsset()
	{
		return Resources.Load("UnlockSystemDatabase") as UnlockSystemDatabase;
	}

	public List<UnlockItem> GetItemsByType(UnlockItemType type)
	{
		// Returns a new list, which is empty when nothing matches.
		return items.FindAll(item => item.type == type);
	}
}
