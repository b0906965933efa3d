/*
 * Runs a map building that gates progress. It becomes visible once a configured level is open,
 * waits until LevelToActivate is played and its rewards are collected, and then shows a green or
 * red sign depending on resources. Buying it opens levels up to OpenLevelsTo. State moves from
 * Inactive to Visible, then through InitialState and a queued camera event to Waiting, and finally
 * to Active. Purchase first writes the real profile through OpenLevelHelper, then a queued map
 * event plays the opening and the voucher flight. Sign polling runs as a coroutine started by
 * string name, so StopChangingSign can cancel it.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class OpenLevelBuilding: Building
{
	/// <summary>
	/// Level number that purchase opens up to. It is used both for the immediate profile write and
	/// for the animated opening.
	/// </summary>
	public int OpenLevelsTo;
	/// <summary>
	/// Handed to ParseRewards on Initialize and when the building first becomes visible.
	/// </summary>
	public string[] RewardLevels;
	/// <summary>
	/// Forwarded unchanged to BuildingPurchaser.SetBuilding when the buy page opens.
	/// </summary>
	public bool RequiredToBuild;
	public UnityEvent ActiveClickEvent; 

	/// <summary>
	/// Set on the first green detection in the polling loop, so the pan-to-building event is queued
	/// once per red-to-green change. It is cleared whenever the sign goes red.
	/// </summary>
	private bool mGreenSignShowed;


	#region implemented abstract members of Building	
    /// <summary>
    /// When no path-0 rewards remain, the text uses the current level and the LevelToActivate
    /// number, e.g. current 5 and target 8 picks CloudMessage_Levels with {0}=5 and {1}=8.
    /// Otherwise it uses the min and max uncollected numbers, e.g. 3 and 7 with CloudMessage_Items;
    /// a single one picks OneItem with both values equal. An empty template falls through to an
    /// empty message.
    /// </summary>
    public override DialogCloudInfo GetMessageForCloud()
    {
		if (State == (int)BuildingState.Inactive)
        {
			return new DialogCloudInfo() { Message = CloudMessage_Unavailable.GetText() };
        }

		// ищем конкретный уровень награды
		var rewLevels = new List<int>();
		foreach (var item in levelsRewards)
		{
			// Only main-route (path 0) entries count, and an entry is collected only if both Path
			// and Number match.
			if (item.Path == 0 && !collectedRewardsOnLevels.Exists(x => (x.Path == item.Path && x.Number == item.Number)))
			{
				rewLevels.Add(item.Number);
			}
		}
        if (rewLevels.Count == 0)
        {
			var fromLevel = ProfileAssistant.main.local_profile.current_level; // текущий пройденный уровень
			var toLevel = LevelToActivate.Number;

			var mess = toLevel > fromLevel ? CloudMessage_Levels.GetText() : CloudMessage_OneLevel.GetText();

			if (!String.IsNullOrEmpty(mess))
			{
               	var text = String.Format(mess, fromLevel, toLevel);
               	return new DialogCloudInfo() { Message = text };
			}
        }
        else
        {
			var fromLevel = rewLevels.Min();
			var toLevel = rewLevels.Max();

			var mess = rewLevels.Count > 1 ? CloudMessage_Items.GetText() : CloudMessage_OneItem.GetText();

            if (!String.IsNullOrEmpty(mess)){                    
                var text = String.Format(mess, fromLevel, toLevel);

				return new DialogCloudInfo() { Message = text };
            }
        }


        return new DialogCloudInfo() { Message = String.Empty };
    }
	/// <summary>
	/// Rewards are parsed and the state re-checked only when base.Initialize left the building in a
	/// state other than InitialState.
	/// </summary>
	public override void Initialize (bool needCreateObject = true)
	{
		base.Initialize (needCreateObject);

		if (mState != (int)BuildingState.InitialState)
		{
			ParseRewards (RewardLevels);
			CheckState ();
		}
	}

	/// <summary>
	/// The three checks run in sequence, so one call can move Inactive to Visible and then evaluate
	/// the Visible branch in the same pass.
	/// </summary>
	public override void CheckState (int currentLevel, int lastOpenedLevel)
	{
		if (State == (int)BuildingState.Inactive)
		{
			if (LevelToVisible.Number <= lastOpenedLevel)
			{
				State = (int)BuildingState.Visible;

				// The profile copy of the state is written alongside the in-memory one.
				ProfileAssistant.main.RealLocalProfile.buildings[gameObject.name].State = State;

				ParseRewards (RewardLevels);

				SetAnimationTrigger (BuildingStateNames.Visible);
			}
		}


		if (State == (int)BuildingState.Waiting)
		{
			TryChangingSign ();
		} 


		if (State == (int)BuildingState.Visible)
		{
			// Advances only when LevelToActivate has a stage above zero and the count of collected
			// rewards equals the count of parsed rewards.
			if (ProfileAssistant.main.RealLocalProfile.levels [LevelToActivate.GetLevel ()].Stage > 0 && levelsRewards.Count == collectedRewardsOnLevels.Count)
			{
				// In memory the state becomes InitialState while the profile stores Waiting. This
				// keeps the Waiting branch from starting sign polling and the Visible branch from
				// re-queuing the event until ShowGreenSign sets Waiting after the pan.
				State = (int)BuildingState.InitialState;

				ProfileAssistant.main.RealLocalProfile.buildings[gameObject.name].State = (int)BuildingState.Waiting;

				MapEventAssistant.main.AddEvent (MapEventNames.GoToBuilding, ComeAndShowSign, 10, null, false, false, false);
			}
		}
	}

	/// <summary>
	/// Blocks input during the zoom and pan. Input comes back in ShowGreenSign's tutorial path or
	/// in ShowGreenSignCoroutine.
	/// </summary>
	private void ComeAndShowSign(object param)
	{        
		ZXInteraction.SetGlobalInteraction(false);

		LevelMap.main.ZoomToValue(LevelMap.main.ZoomMiddle, null);

		LevelMap.main.GoToTarget(transform, -1f, tr => {
			ShowGreenSign();
		}, false);
	}

	private void ShowGreenSign()
	{
		// Set before TryShowTutorial, because tutorial matching uses the current state's name.
		State = (int)BuildingState.Waiting;
        // If a tutorial starts, the sign is deferred until TutorialFinished runs
        // ShowGreenSignCoroutine.
        if (TryShowTutorial())
        {
            ZXInteraction.SetGlobalInteraction(true);
            return;
        }
        StartCoroutine (ShowGreenSignCoroutine ());
	}

	/// <summary>
	/// Draws the sign at once, restores input and clears the GoToBuilding event. After 1.5 s it
	/// starts polling only if the sign was red.
	/// </summary>
	private IEnumerator ShowGreenSignCoroutine()
	{
		ChangeSign (CanPurchase ? BuildingSign.SignType.Green : BuildingSign.SignType.Red);

		ZXInteraction.SetGlobalInteraction (true);

		MapEventAssistant.main.RemoveEvent (MapEventNames.GoToBuilding, true);

		yield return new WaitForSeconds (1.5f);

		if (!CanPurchase)
		{
			TryChangingSign ();
		}
	}

	protected void StopChangingSign ()
	{
		// Stopping by name works only because TryChangingSign starts the coroutine by the same
		// string.
		StopCoroutine ("TryChangeSignCoroutine");
	}

	/// <summary>
	/// Restarts polling from scratch, and starts nothing while a map cutscene plays.
	/// </summary>
	private void TryChangingSign()
	{
		StopChangingSign();

		if (!MapCutScene.isPlaying)
		{
			StartCoroutine ("TryChangeSignCoroutine");
		}
	}

	/// <summary>
	/// Polls once a second while Waiting. On the first green tick it queues the pan-to-building
	/// event instead of drawing, and later green ticks draw the sign directly.
	/// </summary>
	private IEnumerator TryChangeSignCoroutine()
	{
		while (State == (int)BuildingState.Waiting)
		{
			if (CanPurchase)
			{
				if (!mGreenSignShowed)
				{
					mGreenSignShowed = true;

					MapEventAssistant.main.AddEvent (MapEventNames.GoToBuilding, ComeAndShowSign, 10, null, true, true, false);
				}
				else
				{
					ShowSign (BuildingSign.SignType.Green);
				}
			}
			else
			{
				ShowSign (BuildingSign.SignType.Red);
				mGreenSignShowed = false;
			}

			yield return new WaitForSeconds (1f);
		}
	}

	/// <summary>
	/// Collects the indexes of tutorial sets whose params contain both the state name and the
	/// anchor ("After" by default); non-empty hardParameters override either value. All matches
	/// open together. It returns false when there is no CallMapTutorial component or no set
	/// matches.
	/// </summary>
	public override bool TryShowTutorial(CMTHardParams hardParameters = null)
	{
		var state = ((BuildingState)State).ToString();
		var when = StateAnchor.After.ToString();
		var callTutorial = GetComponent<CallMapTutorial>();
		var tutorialIndexes = new List<int>();

		if (callTutorial)
		{
			var index = 0;

			if (hardParameters != null && !String.IsNullOrEmpty(hardParameters.State))
			{
				state = hardParameters.State;
			}

			if (hardParameters != null && !String.IsNullOrEmpty(hardParameters.When))
			{
				when = hardParameters.When;
			}

			foreach (var tutorialSet in callTutorial.tutorialArray)
			{
				var hasState = tutorialSet.tutTypeInfoParams != null && tutorialSet.tutTypeInfoParams.Contains(state);
				var hasWhen = tutorialSet.tutTypeInfoParams != null && tutorialSet.tutTypeInfoParams.Contains(when);
				var canShow = callTutorial.CanShowTutorial(index);

				if (hasState && hasWhen && canShow)
				{
					Debug.LogFormat("***State = {0}; !!! ShowTutorial", State);
					tutorialIndexes.Add(index);
				}

				index++;
			}
		}

		if (tutorialIndexes.Count > 0)
		{
			// Subscribed before the tutorial opens; TutorialFinished unsubscribes itself after one
			// call.
			MapCutScene.main.OnFinishScenarioEvent += TutorialFinished;
			callTutorial.OpenMapObjTutorial(tutorialIndexes);
			return true;
		}

		return false;
	}

	private void TutorialFinished()
	{
		MapCutScene.main.OnFinishScenarioEvent -= TutorialFinished;

		if (State == (int)BuildingState.Waiting)
		{
			StartCoroutine (ShowGreenSignCoroutine ());
		}
	}

    public override bool CanPurchase
	{
		get
		{
			return State == (int)BuildingState.Waiting && IsEnoughResources;
		}
	}

	/// <summary>
	/// The profile is marked Active and saved, and PrepareOpenLevels writes the opened levels to
	/// the real profile, all before PurchaseCoroutine plays anything.
	/// </summary>
	public override void Purchase ()
	{
		base.Purchase ();

		ZXInteraction.SetGlobalInteraction (false);

		ItemCounter.RefreshAll ();

		// переводим в активное состояние
		ProfileAssistant.main.RealLocalProfile.buildings[gameObject.name].State = (int)BuildingState.Active;
		ProfileAssistant.main.SaveUserInventory();

		StopChangingSign();
		HideSign();

		// подготовить изменения профиля
		PrepareOpenLevels();

		StartCoroutine(PurchaseCoroutine());

        var worldAlias = ProfileAssistant.main.local_profile.CurrentMap.ToString();
        // Adds one step toward the build-all-buildings achievement for the current map.
        AchievAssistant.main.ChangeAchievState(achievGlobalTypes.WorldSecondary, achievTypes.SecBuildAllBuildings, String.Empty, worldAlias, 1);
	}

	private void PrepareOpenLevels()
	{
		var helper = GetComponent<OpenLevelHelper>();
		if (!helper)
		{
			helper = gameObject.AddComponent<OpenLevelHelper>();
		}

        // Only an item with ID "voucher" is passed. When there is none this is null, and no items
        // are added.
        var voucher = RewardItems.FirstOrDefault(inv => inv.ItemID == "voucher");
		helper.OpenLevelsInRealProfile(OpenLevelsTo, voucher);
	}

	/// <summary>
	/// Waits until no UI animation runs, then sets Active, tries an Active-state tutorial and
	/// queues the OpenLevels event.
	/// </summary>
	private IEnumerator PurchaseCoroutine()
	{
		while (CPanel.uiAnimation > 0)
		{
			yield return 0;
		}

		State = (int)BuildingState.Active;
		Debug.Log ("State = Active; TryShowTutorial");
        TryShowTutorial();
		ActivateCounter ();

		MapEventAssistant.main.AddEvent (MapEventNames.OpenLevels, OpenLevels, 0, null, false, true, true);

		GameFinishChecker.CheckGameCompletion ();
	}

	/// <summary>
	/// The animator is passed so the helper waits while the Show state plays. Vouchers launch at
	/// once, since withEvent defaults to false.
	/// </summary>
	private void OpenLevels(object param)
	{
		SetAnimationTrigger (BuildingStateNames.Show);

		var helper = GetComponent<OpenLevelHelper>();
		if (!helper)
		{
			helper = gameObject.AddComponent<OpenLevelHelper>();
		}

		helper.OpenLevels(OpenLevelsTo, mAnimator);	

		ReceiveVauchers();
	}

	/// <summary>
	/// With withEvent the flight is queued as a FlyVauchers map event; otherwise it starts now.
	/// Nothing happens without a voucher reward.
	/// </summary>
	protected void ReceiveVauchers(bool withEvent = false)
	{
		var voucher = RewardItems.FirstOrDefault(inv => inv.ItemID == "voucher");
		if (voucher != null)
		{
			if (withEvent)
			{
				MapEventAssistant.main.AddEvent(MapEventNames.FlyVauchers, LaunchVauchers, 0, false, true, true);
			}
			else
			{
				LaunchVauchers();
			}
		}
	}

	private void LaunchVauchers()
	{
		StartCoroutine(LaunchVauchersCoroutine());
	}

	/// <summary>
	/// Flies voucher icons from the screen position of the PivotPoint child, or of the building
	/// itself, and waits until no flyers remain. It then saves, waits 1 s, hides the voucher panel
	/// and returns to the LevelList page.
	/// </summary>
	private IEnumerator LaunchVauchersCoroutine()
	{
		while (CPanel.uiAnimation > 0)
		{
			yield return 0;
		}

		// запомнить UI Level Map и скрыть его
		UIAssistant.main.ShowPage ("LevelListUIVouchers", false, false);

        var itemInfo = RewardItems.FirstOrDefault(inv => inv.ItemID == "voucher");

		// здесь получить координаты старта
		var pivotPoint = transform.FindDeepChild ("PivotPoint", true);
		if (!pivotPoint)
		{
			pivotPoint = transform;
		}

		var prm = new IconFlyerData()
		{
			key = "voucher",
			startPos = LevelMap.main.mapCamera.WorldToScreenPoint(pivotPoint.position),
			itemCount = itemInfo.Count
		};

		FlyerTarget flyerTarget = pivotPoint.gameObject.GetComponent<FlyerTarget>();
		if (!flyerTarget)
		{
			flyerTarget = pivotPoint.gameObject.AddComponent<FlyerTarget>();
		}

		FlyerHelper.LaunchHangingFromTemplate(prm, null, flyerTarget);

		while (IconFlyer.FlyerCount > 0)
		{
			yield return 0;
		}
		ProfileAssistant.main.SaveUserInventory();

		yield return new WaitForSeconds(1f);

		UIAssistant.main.SetPanelVisible ("LevelListUIVouchers", false, false);
		UIAssistant.main.CurrentPageId = PagesEnum.LevelList;

		MapEventAssistant.main.RemoveEvent (MapEventNames.FlyVauchers, true);
	}
	#endregion

	/// <summary>
	/// Visible shows the info cloud. Waiting pans to the building, then opens the buy page and
	/// hands this building to the purchaser found on the "BuyBuildings" object. Active fires
	/// ActiveClickEvent, and other states do nothing.
	/// </summary>
	public override void OnClick()
	{
		Debug.Log ("OpenLevelsBuilding OnClick");

		if (State == (int)BuildingState.Visible)
		{
			ShowDialogCloud ();
			return;
		}

		if (State == (int)BuildingState.Waiting)
		{
			LevelMap.main.ZoomToValue(LevelMap.main.ZoomMiddle, null);

			LevelMap.main.GoToTarget(transform, -1f, tr => {
				UIAssistant.main.ShowPage ("BuyBuilding", false, true);

				var buyObj = GameObject.Find("BuyBuildings");
				if (buyObj)
				{
					var buyBuilding = buyObj.GetComponent<BuildingPurchaser>();

					buyBuilding.SetBuilding(this, RequiredToBuild);
				}
			}, false);
		}

		if (State == (int)BuildingState.Active)
		{
			ActiveClickEvent.Invoke ();
		}
	}

	public override bool IsBuildingScenarioDone ()
	{
		if (State == (int)BuildingState.Active)
		{
			return true;
		}

		return false;
	}
}
