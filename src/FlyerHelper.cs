using UnityEngine;

public static class FlyerHelper
{
	/// <summary>
	/// Launches an icon, a copy of the template or a new object, that hangs from the target and then flies to
	/// the counter of its item.
	/// </summary>
	public static void LaunchHangingFromTemplate(IconFlyerData data, GameObject template, FlyerTarget target)
	{
		var icon = template ? Object.Instantiate(template) : new GameObject("IconFlyer_" + data.key);
		icon.AddComponent<IconFlyer>().Launch(data, target);
	}
}
