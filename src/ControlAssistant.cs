using UnityEngine;

/// <summary>
/// The state of the player's keys; the last Awake sets main.
/// </summary>
public class ControlAssistant : MonoBehaviour
{
	public static ControlAssistant main;

	public bool ShiftPressed;

	void Awake()
	{
		main = this;
	}
}
