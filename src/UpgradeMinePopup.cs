using UnityEngine;
using System.Collections.Generic;
using TMPro;
//использую такую структуру для разных типов шахт

#region structs

/// <summary>
/// Price and production change for one upgrade step of a mine.
/// </summary>
public class UpgradeMineInfo
{
	public int Price;
	public int ItemCountFrom;
	public int ItemCountTo;
}
#endregion structs
public class UpgradeMinePopup : MonoBehaviour
{
	//Информация для кнопки улучшения выводимой на экран.
	private List<UpgradeMineInfo> UpgradeInfo;
	//список попапов, каждый содержит кнопку улучшения
	Dictionary<BuildingResourceType, GameObject> MineTypeUI;

	protected MineBuilding mBuilding;

	/// <summary>
	/// Only the mine panels present in the prefab are registered, so a missing child just leaves
	/// that type out.
	/// </summary>
	void Awake()
	{

		MineTypeUI = new Dictionary<BuildingResourceType, GameObject>();
		
		var UpgradeWood = this.transform.FindDeepChild("UpgradeWood");
		if(UpgradeWood)
			MineTypeUI.Add(BuildingResourceType.Wood, UpgradeWood.gameObject);
		
		var UpgradeMana = this.transform.FindDeepChild("UpgradeMana");
		if (UpgradeMana)
			MineTypeUI.Add(BuildingResourceType.Mana, UpgradeMana.gameObject);

		var UpgradeGem = this.transform.FindDeepChild("UpgradeGem");
		if (UpgradeGem)
			MineTypeUI.Add(BuildingResourceType.Gem, UpgradeGem.gameObject);

	}

	void OnEnable()
	{}

	//вызывается перед открытием попапа
	public void SetBuilding(MineBuilding building)
	{
		mBuilding = building;
		if(building)
		{
			// Two steps: level 1 to 2 uses Prices[1] and counts 0 to 1, level 2 to 3 uses
			// Prices[2] and counts 1 to 2, so Prices and ItemCounts need at least 3 entries.
			UpgradeInfo = new List<UpgradeMineInfo>() {
				new UpgradeMineInfo() { Price = mBuilding.Prices[1], ItemCountFrom = mBuilding.ItemCounts[0], ItemCountTo = mBuilding.ItemCounts[1] },
				new UpgradeMineInfo() { Price = mBuilding.Prices[2], ItemCountFrom = mBuilding.ItemCounts[1], ItemCountTo = mBuilding.ItemCounts[2] }
			};
			//контролим список, в котором перечислены попапы для разных типов шахт
			foreach (var pair in MineTypeUI)
			{
				//если попал в список, включаем, в противном случае выключаем
				if (pair.Key == building.MineType)
				{
					pair.Value.SetActive(true);
					//показываем, на каком уровне шахта
					var buildingUI = pair.Value.transform.Find("Building");
					foreach (Transform child in buildingUI)
						child.gameObject.SetActive(false);
					// The building image child is picked by UpgradeLevel - 1, e.g. level 2 shows
					// the second child; UpgradeLevel must be 1 or 2 here, as it also indexes
					// UpgradeInfo below.
					buildingUI.GetChild(mBuilding.UpgradeLevel - 1).gameObject.SetActive(true);
				}
				else
					pair.Value.SetActive(false);	
			}

			//обновление информации происходит еще до показа этого попапа
			TextMeshProUGUI CountFromLabel = this.transform.FindDeepChild("CountFromLabel", false).GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI CountToLabel = this.transform.FindDeepChild("CountToLabel", false).GetComponent<TextMeshProUGUI>();
			TextMeshProUGUI PriceLabel = this.transform.FindDeepChild("PriceLabel", false).GetComponent<TextMeshProUGUI>();

			CountFromLabel.text = UpgradeInfo[mBuilding.UpgradeLevel-1].ItemCountFrom.ToString();
			CountToLabel.text = UpgradeInfo[mBuilding.UpgradeLevel-1].ItemCountTo.ToString();
			PriceLabel.text = UpgradeInfo[mBuilding.UpgradeLevel-1].Price.ToString();
		}
	}

	//вызывается нажатием кнопки улучшения
	public void UpgradeMine()
	{
		// Clicks are ignored during UI animation so a second upgrade or page change cannot start.
		if (!mBuilding || CPanel.uiAnimation > 0)
			return;

		if (mBuilding.State == (int)BuildingState.Active)
		{
			//может ли быть выполнена операция улучшения
			if (mBuilding.CanUpgrade())
			{
				//изменение внешнего вида
				//изменение уровня производства
				mBuilding.IncreaseUpgradingLevel();
				
				UIAssistant.main.ShowPreviousPage();
			}
			else
			{
				// The price of the next upgrade goes to the coin shop so it can show what is
				// missing.
				GoldEnoughCounter.Price = mBuilding.Prices[mBuilding.UpgradeLevel];
				UIAssistant.main.ShowPage("win_BuyCoins", addToStack: true);
			}
		}
	}
}
