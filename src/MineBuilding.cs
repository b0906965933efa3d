using UnityEngine;

public enum BuildingResourceType
{
	Wood,
	Mana,
	Gem
}

/// <summary>
/// A mine: Prices[level] in gold raises it from level to level + 1; its level is kept in the profile. A click
/// on a bought (Active) mine below its last level opens the upgrade popup.
/// </summary>
public class MineBuilding : Building
{
	public int[] Prices;
	public int[] ItemCounts;
	public BuildingResourceType MineType;

	public int UpgradeLevel
	{
		get { return ProfileAssistant.main.RealLocalProfile.buildings[gameObject.name].UpgradeLevel; }
	}

	public bool CanUpgrade()
	{
		return ProfileAssistant.main.RealLocalProfile[GoldEnoughCounter.ItemID] >= Prices[UpgradeLevel];
	}

	public void IncreaseUpgradingLevel()
	{
		var profile = ProfileAssistant.main.RealLocalProfile;
		profile[GoldEnoughCounter.ItemID] -= Prices[UpgradeLevel];
		profile.buildings[gameObject.name].UpgradeLevel++;
		UserProfileUtils.WriteLocalProfileOnDevice();
		ItemCounter.RefreshAll();
	}

	public override void OnClick()
	{
		if (State == (int)BuildingState.Active && UpgradeLevel < Prices.Length)
		{
			UIAssistant.main.ShowPage(PagesEnum.UpgradeMine.ToString(), false, true);
			UIAssistant.main.GetComponentInChildren<UpgradeMinePopup>().SetBuilding(this);
		}
	}
}
