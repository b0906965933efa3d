using System;
using UnityEngine;
using TMPro;

/// <summary>
/// On the coin shop page: shows how much gold is missing for Price.
/// </summary>
public class GoldEnoughCounter : MonoBehaviour
{
	public const string ItemID = "gold";

	public static int Price;

	void OnEnable()
	{
		GetComponent<TextMeshProUGUI>().text = Math.Max(0, Price - ProfileAssistant.main.RealLocalProfile[ItemID]).ToString();
	}
}
