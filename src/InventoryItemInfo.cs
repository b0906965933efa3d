using System;

/// <summary>
/// An item id with a count, e.g. a price or a reward.
/// </summary>
[Serializable]
public class InventoryItemInfo
{
	public string ItemID;
	public int Count;
}
