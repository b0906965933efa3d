using System;
using System.Collections.Generic;

/// <summary>
/// The player's progress: item counts, building states, level stages and the open levels of the map.
/// </summary>
[Serializable]
public class UserProfile
{
	/// <summary>
	/// A dictionary whose missing entries are made on first use.
	/// </summary>
	public class Entries<T> : Dictionary<string, T> where T : new()
	{
		public new T this[string key]
		{
			get
			{
				T value;
				if (!TryGetValue(key, out value))
					base[key] = value = new T();
				return value;
			}
		}
	}

	public class BuildingInfo
	{
		public int State;
		public bool Completed;
		public int UpgradeLevel = 1;
	}

	public class LevelInfo
	{
		public int Stage;
	}

	public Dictionary<string, int> items = new Dictionary<string, int>();
	public Entries<BuildingInfo> buildings = new Entries<BuildingInfo>();
	public Entries<LevelInfo> levels = new Entries<LevelInfo>();
	public Dictionary<int, int> LastOpenLevelIndexer = new Dictionary<int, int>();
	public int last_open_level = 1;
	public int current_level = 1;
	public bool FirstTraveling;
	public int CurrentMap;

	/// <summary>
	/// Count of an item; 0 when the profile has none.
	/// </summary>
	public int this[string itemId]
	{
		get
		{
			int count;
			return items.TryGetValue(itemId, out count) ? count : 0;
		}
		set { items[itemId] = value; }
	}

	/// <summary>
	/// The key of a level in levels.
	/// </summary>
	public static string LevelKey(int world, int path, int number)
	{
		return world + "_" + path + "_" + number;
	}
}
