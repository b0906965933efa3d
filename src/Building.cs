using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public enum BuildingState
{
	Inactive,
	Visible,
	Waiting,
	Active,
	InitialState
}

/// <summary>
/// Animator triggers of a building.
/// </summary>
public enum BuildingStateNames
{
	Show,
	Hide,
	Visible
}

/// <summary>
/// When a tutorial plays: before or after the building's state change.
/// </summary>
public enum StateAnchor
{
	Before,
	After
}

/// <summary>
/// A map level: its path (0 for the main path) and number.
/// </summary>
[Serializable]
public class LevelNumber
{
	public int Path;
	public int Number;

	/// <summary>
	/// The key of this level of the current map in the profile's levels.
	/// </summary>
	public string GetLevel()
	{
		return UserProfile.LevelKey(ProfileAssistant.main.local_profile.CurrentMap, Path, Number);
	}
}

/// <summary>
/// A building on the map. Its state is kept in the profile under the object's name; the engine's click on it
/// reaches OnClick only while input is on and, during a map tutorial, only when it is in the clickable list.
/// </summary>
public abstract class Building : MonoBehaviour
{
	public RewardPrefab RewardPrefab;
	public LevelNumber LevelToActivate;
	public LevelNumber LevelToVisible;
	public bool VisibleAfterActivate;

	public LocalizedField CloudMessage_Unavailable;
	public LocalizedField CloudMessage_Levels;
	public LocalizedField CloudMessage_OneLevel;
	public LocalizedField CloudMessage_Items;
	public LocalizedField CloudMessage_OneItem;

	public List<InventoryItemInfo> PriceItems = new List<InventoryItemInfo>();
	public List<InventoryItemInfo> RewardItems = new List<InventoryItemInfo>();

	protected int mState;
	protected Animator mAnimator;
	protected List<LevelNumber> levelsRewards = new List<LevelNumber>();
	protected List<LevelNumber> collectedRewardsOnLevels = new List<LevelNumber>();

	private bool mCollidersEnabled = true;

	public int State
	{
		get { return mState; }
		set { mState = value; }
	}

	/// <summary>
	/// Every price item is in the real profile.
	/// </summary>
	public bool IsEnoughResources
	{
		get { return PriceItems.All(item => ProfileAssistant.main.RealLocalProfile[item.ItemID] >= item.Count); }
	}

	public virtual bool CanPurchase
	{
		get { return IsEnoughResources; }
	}

	/// <summary>
	/// Reads the state from the real profile; with needCreateObject the building gets its sign.
	/// </summary>
	public virtual void Initialize(bool needCreateObject = true)
	{
		mAnimator = GetComponent<Animator>();
		mState = ProfileAssistant.main.RealLocalProfile.buildings[gameObject.name].State;
		if (needCreateObject && !GetComponent<BuildingSign>())
			gameObject.AddComponent<BuildingSign>();
	}

	public virtual void CheckState(int currentLevel, int lastOpenedLevel)
	{
	}

	public void CheckState()
	{
		var profile = ProfileAssistant.main.local_profile;
		CheckState(profile.current_level, profile.last_open_level);
	}

	public static void CheckAllBuildingStates(int currentLevel, int lastOpenedLevel)
	{
		foreach (var building in LevelMap.main.mapBuildings)
			building.CheckState(currentLevel, lastOpenedLevel);
	}

	/// <summary>
	/// The building takes clicks in every state unless a subclass says otherwise.
	/// </summary>
	protected virtual void EnableColliders(int state)
	{
		EnableColliders(true);
	}

	protected void EnableColliders(bool enable)
	{
		mCollidersEnabled = enable;
	}

	/// <summary>
	/// Entries are "Number" on the main path or "Path:Number"; a reward level with a stage in the real profile
	/// counts as collected.
	/// </summary>
	protected virtual void ParseRewards(string[] rewardLevels)
	{
		levelsRewards.Clear();
		collectedRewardsOnLevels.Clear();
		foreach (var entry in rewardLevels)
		{
			var parts = entry.Split(':');
			var level = new LevelNumber { Path = parts.Length > 1 ? int.Parse(parts[0]) : 0, Number = int.Parse(parts[parts.Length - 1]) };
			levelsRewards.Add(level);
			if (ProfileAssistant.main.RealLocalProfile.levels[level.GetLevel()].Stage > 0)
				collectedRewardsOnLevels.Add(level);
		}
	}

	/// <summary>
	/// The Unavailable text while inactive, else the one-level text with the current and the activation level.
	/// </summary>
	public virtual DialogCloudInfo GetMessageForCloud()
	{
		var message = State == (int)BuildingState.Inactive ? CloudMessage_Unavailable.GetText() : CloudMessage_OneLevel.GetText();
		return new DialogCloudInfo() { Message = String.Format(message, ProfileAssistant.main.local_profile.current_level, LevelToActivate.Number) };
	}

	/// <summary>
	/// Takes the price items from the real profile.
	/// </summary>
	public virtual void Purchase()
	{
		foreach (var item in PriceItems)
			ProfileAssistant.main.RealLocalProfile[item.ItemID] -= item.Count;
	}

	public virtual void OnClick()
	{
		ShowDialogCloud();
	}

	void OnPointerClick()
	{
		if (mCollidersEnabled)
			MapCutScene.MapObjectClicked(gameObject, OnClick);
	}

	public void SetAnimationTrigger(BuildingStateNames trigger)
	{
		if (mAnimator)
			mAnimator.SetTrigger(trigger.ToString());
	}

	/// <summary>
	/// The map camera follows the building until LevelMap.DisableMovingToTarget.
	/// </summary>
	public void MakeFolowingCamera()
	{
		LevelMap.main.GoToTarget(transform, -1f, null, true);
	}

	/// <summary>
	/// Shows the cloud with GetMessageForCloud over the building.
	/// </summary>
	public void ShowDialogCloud()
	{
		var cloud = DialogCloudAssistant.main.ShowDialog(DialogCloudDirection.Down, new List<DialogCloudInfo>() { GetMessageForCloud() });
		if (cloud)
		{
			cloud.OnFinishEvent += DialogCloudWasHidden;
			cloud.transform.position = LevelMap.main.mapCamera.WorldToScreenPoint(transform.position);
		}
	}

	protected virtual void DialogCloudWasHidden(DialogCloud dialog)
	{
		dialog.OnFinishEvent -= DialogCloudWasHidden;
	}

	/// <summary>
	/// Buildings show no reward cloud unless a subclass queues one.
	/// </summary>
	public virtual void AddEvent_ShowRewardDialogCloud()
	{
	}

	public virtual bool IsBuildingScenarioDone()
	{
		return State == (int)BuildingState.Active;
	}

	public virtual bool TryShowTutorial(CMTHardParams hardParameters = null)
	{
		return false;
	}

	/// <summary>
	/// Shows the building's "Counter" child, if it has one.
	/// </summary>
	public void ActivateCounter()
	{
		var counter = transform.FindDeepChild("Counter");
		if (counter)
			counter.gameObject.SetActive(true);
	}

	public void ChangeSign(BuildingSign.SignType type)
	{
		GetComponent<BuildingSign>().ChangeSign(type);
	}

	public void ShowSign(BuildingSign.SignType type)
	{
		GetComponent<BuildingSign>().Show(type);
	}

	public void HideSign()
	{
		GetComponent<BuildingSign>().Hide();
	}
}
