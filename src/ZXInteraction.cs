/// <summary>
/// Turns the player's input on the map off and on.
/// </summary>
public static class ZXInteraction
{
	public static bool IsOn { get; private set; } = true;

	public static void SetGlobalInteraction(bool isOn = true)
	{
		IsOn = isOn;
	}
}
