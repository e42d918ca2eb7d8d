using System.Collections.Generic;

// A static registry of the live objects of one type.
public static class GenericCollection<T> where T : class
{
	private static List<T> items = new List<T>();

	public static void Add(T item)
	{
		items.Add(item);
	}

	public static void Remove(T item)
	{
		items.Remove(item);
	}

	public static List<T> GetList()
	{
		return items;
	}

	public static T GetSingleItem()
	{
		return (items.Count > 0) ? items[0] : null;
	}
}
