using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// What the running session knows; the last Awake sets main.
/// </summary>
public class SessionAssistant : MonoBehaviour
{
	public static SessionAssistant main;

	/// <summary>
	/// Names of map objects whose reward already went into the profile.
	/// </summary>
	public List<string> ObjectsToCheck = new List<string>();

	void Awake()
	{
		main = this;
	}
}
