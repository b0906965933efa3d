using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A level of a map; every awake level is in all.
/// </summary>
public class Level : MonoBehaviour
{
	[Serializable]
	public class StageProfile
	{
		public int world;
		public int path;
		public int levelNumber;
	}

	public static readonly Dictionary<int, Level> all = new Dictionary<int, Level>();

	public StageProfile FirstStageProfile;

	/// <summary>
	/// Reward counts by the name of the map object that placed them.
	/// </summary>
	public readonly Dictionary<string, int> Rewards = new Dictionary<string, int>();

	void Awake()
	{
		all[GetInstanceID()] = this;
	}

	void OnDestroy()
	{
		all.Remove(GetInstanceID());
	}

	/// <summary>
	/// The levels of the current map, by path.
	/// </summary>
	public static Dictionary<int, List<StageProfile>> GetCurrentWorldLevels()
	{
		var world = ProfileAssistant.main.local_profile.CurrentMap;
		return all.Values.Select(level => level.FirstStageProfile)
			.Where(stage => stage.world == world)
			.GroupBy(stage => stage.path)
			.ToDictionary(group => group.Key, group => group.ToList());
	}

	/// <summary>
	/// Puts the reward's map prefab on this level once for its key.
	/// </summary>
	public void SetRewardPrefab(string key, RewardPrefab reward, int count)
	{
		if (!Rewards.ContainsKey(key) && reward.MapPrefab)
			Instantiate(reward.MapPrefab, transform);
		Rewards[key] = count;
	}
}
