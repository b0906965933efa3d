using UnityEngine;
using System.Collections;

public class AirStation : OpenLevelBuilding
{
	public override void Purchase()
	{
		// Nothing happens without enough resources; the message for that comes from the base
		// OnClick path.
		if (IsEnoughResources)
		{

			foreach (var priceItem in PriceItems)
			{
				// Every price item is subtracted from the real profile before the state is saved.
				ProfileAssistant.main.RealLocalProfile[priceItem.ItemID] -= priceItem.Count;
			}

			ItemCounter.RefreshAll();

			//сохранили стейт в локальном и рил профиле
			ProfileAssistant.main.RealLocalProfile.buildings[this.gameObject.name].State = (int)BuildingState.Active;
			// после покупки выставляет, что впервые путешествуешь, чтобы показать окно и запустить сценарий
			ProfileAssistant.main.RealLocalProfile.FirstTraveling = true;

			// The profile is written right away, so the purchase and the FirstTraveling flag
			// remain after a restart.
			UserProfileUtils.WriteLocalProfileOnDevice();

			//останавливаем анимацию значков у всех доступных зданий.
			StopChangingSign();

			//прячем анимацией знак под зданием
			HideSign();

			StartCoroutine(PurchaseCoroutine());
			ActivateCounter();

			var world = ProfileAssistant.main.RealLocalProfile.CurrentMap.ToString();
			AchievAssistant.main.ChangeAchievState(achievGlobalTypes.WorldSecondary, achievTypes.SecBuildAllBuildings, string.Empty, world, 1);
		}
	}

	IEnumerator PurchaseCoroutine()
	{
		//дожидаемся закрытия окна
		while (CPanel.uiAnimation > 0)
		{
			// Waits for UI animations to finish so the building animation is not hidden behind a
			// closing window.
			yield return 0;
		}

		SetAnimationTrigger(BuildingStateNames.Show);
		//выставляем стейт в здании, сразу после начала покупки
		State = (int)BuildingState.Active;
		//вылетаем ваучер и прикрепляем к нему ивент
		ReceiveVauchers(true);

		//дополнительный ивент, который будет вызываться после того, как будет окно показано
		MapEventAssistant.main.AddEvent(MapEventNames.OpenTrevelPopup, OpenTrevelPopup, 0, false);
		
	}


	//запуск попапа после покупки
	void OpenTrevelPopup()
	{
		StartCoroutine(OpenTrevelPopupCoroutine());
	}

	IEnumerator OpenTrevelPopupCoroutine()
	{
		//стоит немного подождать перед показом окна
		yield return new WaitForSeconds(1.5f);
		
		// The event is removed before the page opens, letting the next map event go on.
		MapEventAssistant.main.RemoveEvent(MapEventNames.OpenTrevelPopup, true);
		UIAssistant.main.ShowPage("Award_AirStation");
	}

	public override void OnClick()
	{
		UnityEngine.Debug.Log("AirStation OnClick");
		// Once bought (Active), a click opens map selection.
		if (State == (int)BuildingState.Active)
		{
			//показываем выбор города
			UIAssistant.main.ShowPage("SelectMap");
		}
		else
		{
			//показываем текст, почему нельзя выбрать
			base.OnClick();
		}
	}
}
