using UnityEngine;

/// <summary>
/// A UI panel; UIAssistant finds it by its object's name.
/// </summary>
public class CPanel : MonoBehaviour
{
	/// <summary>
	/// How many panels are animating now.
	/// </summary>
	public static int uiAnimation;
}
