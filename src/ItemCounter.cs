using System.Collections.Generic;
using UnityEngine;
using TMPro;

/// <summary>
/// A label that shows the count of its item in the real profile.
/// </summary>
public class ItemCounter : MonoBehaviour
{
	public static readonly List<ItemCounter> all = new List<ItemCounter>();

	public string ItemID;

	void Awake()
	{
		all.Add(this);
	}

	void OnDestroy()
	{
		all.Remove(this);
	}

	void OnEnable()
	{
		Refresh();
	}

	public void Refresh()
	{
		GetComponent<TextMeshProUGUI>().text = ProfileAssistant.main.RealLocalProfile[ItemID].ToString();
	}

	public static void RefreshAll()
	{
		foreach (var counter in all)
			counter.Refresh();
	}
}
