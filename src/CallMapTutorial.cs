using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The map tutorials of an object. Each set shows once; its parameters name the state and the anchor it is for.
/// </summary>
public class CallMapTutorial : MonoBehaviour
{
	[Serializable]
	public class TutorialSet
	{
		public string[] tutTypeInfoParams;
		public List<MapScenarioActionBase> actions = new List<MapScenarioActionBase>();
	}

	public TutorialSet[] tutorialArray;

	public bool CanShowTutorial(int index)
	{
		return PlayerPrefs.GetInt(ShownKey(index), 0) == 0;
	}

	/// <summary>
	/// Plays the actions of those sets, in order, as one scenario through MapCutScene.
	/// </summary>
	public void OpenMapObjTutorial(List<int> indexes)
	{
		var scenario = new MapScenario();
		foreach (var index in indexes)
		{
			scenario.actions.AddRange(tutorialArray[index].actions);
			PlayerPrefs.SetInt(ShownKey(index), 1);
		}
		MapCutScene.main.PlayScenario(scenario);
	}

	private string ShownKey(int index)
	{
		return "MapTutorial_" + gameObject.name + "_" + index;
	}
}
