using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public enum PagesEnum
{
	LevelList,
	MainMenu,
	BuyBuilding,
	SelectMap,
	Award_AirStation,
	LevelListUIVouchers,
	win_BuyCoins,
	UpgradeMine
}

/// <summary>
/// Shows one page at a time: the panel named after the page, among the CPanel children. Pages opened with
/// addToStack go back with ShowPreviousPage. The last Awake sets main.
/// </summary>
public class UIAssistant : MonoBehaviour
{
	public static UIAssistant main;

	public float PanelAnimationTime = 0.3f;

	private string mCurrentPage;
	private readonly Stack<string> mPageStack = new Stack<string>();

	public PagesEnum CurrentPageId
	{
		get { return (PagesEnum)Enum.Parse(typeof(PagesEnum), mCurrentPage); }
		set { ShowPage(value.ToString()); }
	}

	void Awake()
	{
		main = this;
	}

	/// <summary>
	/// Hides the current page and shows the named one; the page is current before its panel turns on.
	/// </summary>
	public void ShowPage(string name, bool immediate = false, bool addToStack = false)
	{
		var previous = mCurrentPage;
		if (addToStack && previous != null)
			mPageStack.Push(previous);
		mCurrentPage = name;
		if (previous != null && previous != name)
			SetPanelVisible(previous, false, immediate);
		SetPanelVisible(name, true, immediate);
	}

	public void ShowPreviousPage()
	{
		if (mPageStack.Count > 0)
			ShowPage(mPageStack.Pop());
	}

	public string GetCurrentPage()
	{
		return mCurrentPage;
	}

	/// <summary>
	/// Unless immediate, the panel animates for PanelAnimationTime, counted in CPanel.uiAnimation; it is active
	/// meanwhile and turns off at the end when hidden.
	/// </summary>
	public void SetPanelVisible(string name, bool visible, bool immediate)
	{
		var panel = GetComponentsInChildren<CPanel>(true).FirstOrDefault(p => p.name == name);
		if (!panel)
			return;
		if (immediate)
			panel.gameObject.SetActive(visible);
		else
			StartCoroutine(AnimatePanel(panel, visible));
	}

	IEnumerator AnimatePanel(CPanel panel, bool visible)
	{
		CPanel.uiAnimation++;
		panel.gameObject.SetActive(true);
		yield return new WaitForSeconds(PanelAnimationTime);
		panel.gameObject.SetActive(visible);
		CPanel.uiAnimation--;
	}
}
