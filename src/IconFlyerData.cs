using UnityEngine;

/// <summary>
/// What a flying icon carries and where on the screen it starts.
/// </summary>
public class IconFlyerData
{
	public string key;
	public Vector3 startPos;
	public int itemCount;
}
