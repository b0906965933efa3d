using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Quest building on the map: state 0 means visible but not yet shown, 4 means shown and waiting
/// for the player, -1 means finished.
/// </summary>
public class QuestBuilding : Building
{
	public string[] RewardLevels;
	public int OpenLevelsTo;

	//привязываем квестгиверу, если есть
	public AltarBuilding QuestCharacter;

	public override void Initialize(bool needCreateObject = true)
	{
		base.Initialize(needCreateObject);

		//парсим награды
        if (mState != -1 && State > 0)
            ParseRewards(RewardLevels);
		
		//включаем коллайдеры
		EnableColliders(State);
	}

	protected override void EnableColliders(int state)
	{
		// Colliders stay on in every state except -1, so a finished quest no longer takes clicks.
		EnableColliders(state != -1);
	}

	public override void CheckState(int currentLevel, int lastOpenedLevel)
	{
		//допинываем в состоянии, когда объект уже появился на карте и состояние еще "-1"
		if (State == 0)
		{
			// Buildings tied to visibility wait for the current level, the others wait for the
			// last opened level; either one moves state 0 to 4.
			if ((VisibleAfterActivate && LevelToVisible.Number <= currentLevel)
				|| (!VisibleAfterActivate && LevelToActivate.Number <= lastOpenedLevel))
			{
				State = 4;

				//сохранили стейт в локальном и рил профиле
				ProfileAssistant.main.RealLocalProfile.buildings[this.gameObject.name].State = State;

				//теперь парсим награды
				ParseRewards(RewardLevels);


				// Forced "Unlock"/"Before" parameters let a tutorial run before the show
				// animation, instead of the default state and anchor.
				CMTHardParams hardParams = new CMTHardParams() {
					State = "Unlock",
					When = "Before"
				};
				//До старта анимаций пытаемся включить туториал, по параметрам show stand
				//Unlock Before
				TryShowTutorial(hardParams);

				//заказываем старт анимации
				MapEventAssistant.main.AddEvent(MapEventNames.ShowQuestBuilding, StartShowAnimation, 0, false);
			}
		}

		//если уже State == 4, то можно добавлять спавн наград
		if (State == 4 && ProfileAssistant.main.RealLocalProfile.buildings[this.gameObject.name].Completed)
		{
			//если это действие уже произошло и оно зашло в userProfile,
			//то нужно пропускать начисление сокровища и открытие уровней
			if (SessionAssistant.main.ObjectsToCheck.Contains(gameObject.name))
				return;

			// Queued through the map event queue so the purchase runs in turn with the other map
			// animations, not at once.
			MapEventAssistant.main.AddEvent(MapEventNames.PurchaseQuestBuilding, Purchase, 0, false);
		}
	}

	void StartShowAnimation()
	{
		//найдем якорь камеры, если он есть
		var cameraAnchor = transform.FindDeepChild("AnchorCamera");
		// Without an "AnchorCamera" child the camera moves to the building itself.
		if (!cameraAnchor)
		{
			//если нет, то будем двигать к самому объекту
			cameraAnchor = transform;
		}

		LevelMap.main.GoToTarget(cameraAnchor, -1, (Transform tr) => {

			StartCoroutine(StartShowAnimationCoroutine());
		});
	}
	IEnumerator StartShowAnimationCoroutine()
	{
		MakeFolowingCamera();

		SetAnimationTrigger(BuildingStateNames.Show);
		// Waits one frame so the animator has entered the Show state before the loop tests for it;
		// reading earlier could miss the state and end the loop at once.
		yield return new WaitForEndOfFrame();
		var info = mAnimator.GetCurrentAnimatorStateInfo(0);

		while (info.IsName("Show"))
		{
			yield return 0;
			info = mAnimator.GetCurrentAnimatorStateInfo(0);
		}

		//тут камеру нужно выключать
		LevelMap.main.DisableMovingToTarget();

        // The show event is removed only after the animation ends, which keeps later queued map
        // events waiting for it.
        MapEventAssistant.main.RemoveEvent(MapEventNames.ShowQuestBuilding,true);

		TryShowTutorial();
    }

	protected override void ParseRewards(string[] rewardLevels)
	{
		// A reward is attached only while the quest is active and has a quest character; the
		// reward goes on the level that character plays in the current map.
		if (State == 4 && QuestCharacter)
		{
			var targetRewardLevel = Level.all.Values.FirstOrDefault(x => x.FirstStageProfile.world == ProfileAssistant.main.local_profile.CurrentMap
			                                                         && x.FirstStageProfile.path == QuestCharacter.PlayLevelNumber.Path
			                                                         && x.FirstStageProfile.levelNumber == QuestCharacter.PlayLevelNumber.Number);
			if(targetRewardLevel && RewardPrefab)
				targetRewardLevel.SetRewardPrefab(this.gameObject.name, RewardPrefab, 1);
		}
	}

	public override bool CanPurchase
	{
		get 
		{
			// Only an active quest (state 4) can be purchased.
			return State == 4; 
		}
	}

	public override void Purchase()
	{
		base.Purchase();

		//закрыли квест баттон
		SetAnimationTrigger(BuildingStateNames.Hide);

		// State -1 is written before the save below, so a reload sees the quest as finished and
		// never queues the purchase again.
		State = -1;
		EnableColliders(State);

		//сохранили стейт в локальном и рил профиле
		ProfileAssistant.main.RealLocalProfile.buildings[this.gameObject.name].State = State;

		//выполнили задание
		if(QuestCharacter)
			QuestCharacter.Done(false);

		//делаем то, что нужно, в этом случае важно открыть уровни
		var helper = GetComponent<OpenLevelHelper>();
		if (!helper)
		{
			helper = gameObject.AddComponent<OpenLevelHelper>();
		}
		// Levels are opened in the real profile now, while their map animation is queued as a
		// separate event.
		helper.OpenLevelsInRealProfile(OpenLevelsTo);

		//дальше уже только карта
		MapEventAssistant.main.AddEvent(MapEventNames.OpenLevels, PurchaseEvent, 0, false);

		// Removing the queued purchase event keeps a second Purchase call from coming through the
		// queue.
		if (MapEventAssistant.main.EventExists(MapEventNames.PurchaseQuestBuilding))
			MapEventAssistant.main.RemoveEvent(MapEventNames.PurchaseQuestBuilding, true);

		TryShowTutorial();

		Debug.LogFormat("TryShowTut on {0} State = -1", this.gameObject.name);
    }

	void PurchaseEvent()
	{
		StartCoroutine(PurchaseCorrotine());
	}
	IEnumerator PurchaseCorrotine()
	{
		//найдем якорь камеры, если он есть
		var cameraAnchor = transform.FindDeepChild("AnchorCamera");
		if (cameraAnchor)
		{
			LevelMap.main.GoToTarget(cameraAnchor, -1, null, true);
		}

		// Short delay so the Hide trigger set in Purchase has time to reach the Hide state before
		// the loop checks for it.
		yield return new WaitForSeconds(0.1f);

		// Loops until the animator has left Hide.
		while (true)
		{
			yield return 0;
			
			AnimatorStateInfo currentBaseState = mAnimator.GetCurrentAnimatorStateInfo(0);
			if (!currentBaseState.IsName("Hide"))
				break;
		}
		
		//зкончило анимацию
		//убрали подведение к объекту
		LevelMap.main.DisableMovingToTarget();

		//ивент для квест карактера
		if(QuestCharacter)
			QuestCharacter.DoneAnimation();

		//открываем сами уровни
		OpenLevels();

		ActivateCounter();
	}
	
	void PrepareOpenLevels()
	{
		//выставляем количество уровней, до которых нужно довести
		var helper = GetComponent<OpenLevelHelper>();
		if (!helper)
		{
			helper = gameObject.AddComponent<OpenLevelHelper>();
		}
		helper.OpenLevelsInRealProfile(OpenLevelsTo);
	}

	void OpenLevels()
	{
		//допинываем открытие уровней, на случай, если они уже были открыты
		var helper = GetComponent<OpenLevelHelper>();
		if (!helper)
		{
			helper = gameObject.AddComponent<OpenLevelHelper>();
		}
		helper.OpenLevels(OpenLevelsTo, mAnimator);
	}

	IEnumerator OpenLevelsCoroutine()
	{
		var levelFrom = ProfileAssistant.main.local_profile.last_open_level;
		var levelTo = OpenLevelsTo;
		// Number of levels to open, e.g. last open 12 and OpenLevelsTo 15 gives 3; zero or less
		// means nothing to open.
		var levels = levelTo - levelFrom;

		if (levels <= 0)
		{
			yield break;
		}

		ProfileAssistant.main.local_profile.last_open_level = levelTo;

		var worldLevels = Level.GetCurrentWorldLevels();

		//все, что нужно есть в LevelMap
		var levelButtons = LevelMap.main.levelButtons;

		int levelCounter = 1;
		yield return new WaitForSeconds(0.1f);

		var buildings = LevelMap.main.mapBuildings;

		// Opens the levels one at a time with a 0.3 second pause, so each button is shown and each
		// building is checked against that level.
		while (levelFrom + levelCounter <= levelTo)
		{
			yield return new WaitForSeconds(0.3f);
			foreach (var building in buildings)
			{
				building.CheckState(ProfileAssistant.main.local_profile.current_level, levelFrom + levelCounter);
			}

			var button = levelButtons.Find(x => x.path == 0  && x.levelNumber == (levelFrom + levelCounter));
			levelCounter++;

			if (button)
			{
				button.Initialize();

				LevelMap.main.GoToTarget(button.transform, 2);

				if (button.path == 0)
				{
					if (worldLevels.ContainsKey(button.levelNumber))
					{
						var maxLevelsSetNumber = worldLevels[button.levelNumber].Max(x => x.levelNumber);
						// Records the highest level number of the set under this path-0 level as
						// its last opened index.
						ProfileAssistant.main.local_profile.LastOpenLevelIndexer[button.levelNumber] = maxLevelsSetNumber;
					}
				}
			}
		}

		yield return new WaitForSeconds(0.3f);

		//переход к следующему уровню
		ProfileAssistant.main.local_profile.current_level++;
		var currLevelButton = levelButtons.Find(x => x.path == 0 && x.levelNumber == ProfileAssistant.main.local_profile.current_level);

		//переходим на нужный уровень, при этом - центрируем камеру по нему
		if (currLevelButton)
		{
			LevelMap.main.GoToTarget(currLevelButton.transform, -1f, (Transform tr) => 
			{
				LevelButton.ShowNextLevel();
				Building.CheckAllBuildingStates(ProfileAssistant.main.local_profile.current_level, ProfileAssistant.main.local_profile.last_open_level);
				// Interaction is turned back on in both branches, so the map is never left locked.
				ZXInteraction.SetGlobalInteraction();
			});
		}
		else
		{
			ZXInteraction.SetGlobalInteraction();
		}

		//выполнили задание
		if(QuestCharacter)
			QuestCharacter.Done(true);

		ProfileAssistant.main.SaveUserInventory();
	}

	public override void OnClick()
	{
		UnityEngine.Debug.Log("Quest Building OnClick");
		UnityEngine.Debug.LogFormat("State = {0}",State);
		// With Shift held, a click only plays the hide animation.
		if(ControlAssistant.main.ShiftPressed)
		{
			SetAnimationTrigger(BuildingStateNames.Hide);
				return;
		}
		if (State == 4)
		{
			ShowDialogCloud();
			ClickAnimation();
		}
	}

	void ClickAnimation()
	{
		//помним, что тригер устанавливается только в Idle
		if (mAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Idle"))
		{
			// The Click trigger is set only in an Idle-tagged state, so triggers do not pile up
			// during other animations.
			mAnimator.SetTrigger("Click");
		}
	}

	protected override void DialogCloudWasHidden(DialogCloud dialog)
	{
		base.DialogCloudWasHidden(dialog);
		if(QuestCharacter)
			LevelMap.main.GoToTarget(QuestCharacter.transform, -1, ComeToCharacter);
	}
	
	//подойти с эффектом
	void ComeToCharacter(Transform target)
	{
		var pivot =  target.FindDeepChild("PivotPoint");
		if (pivot)
			target = pivot;
		TaskEffect.ShowMapEffect(target.position, 2);
	}

	/// <summary>
	/// Quest buildings give their reward through the quest level, not through a reward cloud.
	/// </summary>
	public override void AddEvent_ShowRewardDialogCloud() { /*do nothing*/ }

	/// <summary>
	/// Определяет, завершен ли квест со скриптом на карте (состояние −1).
	/// </summary>
	/// <returns><c>true</c>, если закончен, <c>false</c> в противном случае.</returns>
	public override bool IsBuildingScenarioDone()
	{
		if (State == -1)
			return true;

		return false;
	}

	public override bool TryShowTutorial(CMTHardParams hardParameters = null)
	{
		// Попытаемся показать туториал для состояния и якоря на квесте

		DebugHelper.LogFormat(DebugName.LevelMap, "TryShowTutorial QuestBuilding name= {0}", this.gameObject.name);

		// By default the building's current state name and the "After" anchor select the
		// tutorials.
		string building_State = ((BuildingState)State).ToString();

		//Всегда это происходит после появления. И если есть анимации, то после них
		string building_Anchor = StateAnchor.After.ToString();

		//получаем возможные туториалы из CallMapTutorial
		var cmt = GetComponent<CallMapTutorial>();

		List<int> cmtSelected = new List<int>();
		if (cmt)
		{
			int index = 0;

			//hard
			if (hardParameters != null && !string.IsNullOrEmpty(hardParameters.State ))
			{building_State = hardParameters.State;}
			if (hardParameters != null && !string.IsNullOrEmpty(hardParameters.When))
			{ building_Anchor = hardParameters.When; }

			//проверяем каждый на ответ по изменению состояния и якоря
			foreach (var set in cmt.tutorialArray)
			{
				bool state = set.tutTypeInfoParams != null &&
								   set.tutTypeInfoParams.Contains(building_State);
				bool anchor =
					set.tutTypeInfoParams != null &&
					set.tutTypeInfoParams.Contains(building_Anchor);

				var enoughShow = cmt.CanShowTutorial(index);

				// A tutorial is chosen only if its parameters list both the state and the anchor,
				// and CallMapTutorial still allows it to be shown.
				if (state && anchor && enoughShow)
				{
					cmtSelected.Add(index);
				}

				index++;
			}
		}

        if (cmtSelected.Count > 0)
        {
            //есть что показывать
            MapEventAssistant.main.AddEvent(MapEventNames.QuestBuildingTutorial, () =>
            {
				DebugHelper.Log(DebugName.MapTutorials, "!!!! CallMapTutorial in QuestBuilding");
                //проигрываем сценарий - туториал
                MapCutScene.main.OnFinishScenarioEvent += this.TutorialFinished;
                cmt.OpenMapObjTutorial(cmtSelected);

            }, 10, needCheckingPresenceOnScene: false, removeEventAfterFinish: false);
            return true;
        }
		return false;
	}
	void TutorialFinished()
	{
		MapCutScene.main.OnFinishScenarioEvent -= this.TutorialFinished;
		MapEventAssistant.main.RemoveEvent(MapEventNames.QuestBuildingTutorial, true);
	}
}
