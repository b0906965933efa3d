using UnityEngine;

/// <summary>
/// The quest giver: it plays PlayLevelNumber and turns Active once its quest is done.
/// </summary>
public class AltarBuilding : Building
{
	public LevelNumber PlayLevelNumber;

	/// <summary>
	/// Saves the Active state; with showAnimation the Done animation plays now.
	/// </summary>
	public void Done(bool showAnimation)
	{
		State = (int)BuildingState.Active;
		ProfileAssistant.main.RealLocalProfile.buildings[gameObject.name].State = State;
		if (showAnimation)
			DoneAnimation();
	}

	public void DoneAnimation()
	{
		if (mAnimator)
			mAnimator.SetTrigger("Done");
	}
}
