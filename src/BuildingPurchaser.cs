using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// On the BuyBuilding page: its buy button buys the building it was given.
/// </summary>
public class BuildingPurchaser : MonoBehaviour
{
	private Building mBuilding;

	void Awake()
	{
		GetComponentInChildren<Button>(true).onClick.AddListener(Purchase);
	}

	/// <summary>
	/// The "Required" child, if there is one, shows whether the building is required.
	/// </summary>
	public void SetBuilding(Building building, bool required)
	{
		mBuilding = building;
		var requiredMark = transform.FindDeepChild("Required");
		if (requiredMark)
			requiredMark.gameObject.SetActive(required);
	}

	/// <summary>
	/// Closes the page and buys the building when it can be bought.
	/// </summary>
	public void Purchase()
	{
		if (mBuilding && mBuilding.CanPurchase)
		{
			UIAssistant.main.ShowPreviousPage();
			mBuilding.Purchase();
		}
	}
}
