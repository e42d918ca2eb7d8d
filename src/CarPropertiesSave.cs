/*
 * Builds a fresh save item on each call from PlayerPrefs, where car 1's skin lives under
 * "car1_selectedSkin" and defaults to 0.
 */
using UnityEngine;

[System.Serializable]
public class CarPropertiesSaveItem
{
	public int selectedSkin;
}

public class CarPropertiesSave : ScriptableObject
{
	public static CarPropertiesSaveItem GetSaveItemByIndex(int carIndex)
	{
		CarPropertiesSaveItem item = new CarPropertiesSaveItem();
		item.selectedSkin = PlayerPrefs.GetInt("car" + carIndex + "_selectedSkin", 0);
		return item;
	}
}
