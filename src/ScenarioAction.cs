/*
 * Serializable cut-scene step pairing an action type with string parameters.
 */
using System;

[Serializable]
public class ScenarioAction
{
	public ScenarioAction GetClone()
	{
		// Shallow copy; the clone shares this param array.
		return (ScenarioAction)base.MemberwiseClone();
	}

	public CutScene.ActionType actionType;

	public string[] param;
}
