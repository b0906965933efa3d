using System;
using System.Collections.Generic;
using UnityEngine;

public enum achievGlobalTypes
{
	WorldSecondary
}

public enum achievTypes
{
	SecBuildAllBuildings
}

/// <summary>
/// Counts the progress of achievements; the last Awake sets main.
/// </summary>
public class AchievAssistant : MonoBehaviour
{
	public static AchievAssistant main;

	/// <summary>
	/// Progress by "global.type.key.world".
	/// </summary>
	public readonly Dictionary<string, int> Progress = new Dictionary<string, int>();

	void Awake()
	{
		main = this;
	}

	/// <summary>
	/// Adds the value to the progress of that achievement.
	/// </summary>
	public void ChangeAchievState(achievGlobalTypes globalType, achievTypes type, string key, string world, object value)
	{
		var id = globalType + "." + type + "." + key + "." + world;
		int progress;
		Progress.TryGetValue(id, out progress);
		Progress[id] = progress + Convert.ToInt32(value);
	}
}
