/*
 * Unity component storing an ordered list of scenario actions beside a Level.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Unity ensures a Level is on the same object.
/// </summary>
[RequireComponent(typeof(Level))]
public class ScenarioList : MonoBehaviour
{
	public List<ScenarioAction> actions = new List<ScenarioAction>();
}
