using UnityEngine;

public static class TransformExtensions
{
	/// <summary>
	/// First descendant of that name at any depth, searched child by child; with includeInactive false,
	/// inactive objects and everything under them are skipped.
	/// </summary>
	public static Transform FindDeepChild(this Transform parent, string name, bool includeInactive = true)
	{
		foreach (Transform child in parent)
		{
			if (!includeInactive && !child.gameObject.activeSelf)
				continue;
			if (child.name == name)
				return child;
			var found = child.FindDeepChild(name, includeInactive);
			if (found)
				return found;
		}
		return null;
	}
}
