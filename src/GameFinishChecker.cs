using System.Linq;
using UnityEngine;

public static class GameFinishChecker
{
	/// <summary>
	/// The game is complete when the scenario of every map building is done.
	/// </summary>
	public static bool CheckGameCompletion()
	{
		var complete = LevelMap.main.mapBuildings.All(building => building.IsBuildingScenarioDone());
		if (complete)
			Debug.Log("Game completed");
		return complete;
	}
}
