using UnityEngine;

/// <summary>
/// Refers to a quest building so its title is available even while it is hidden.
/// </summary>
public class RewardLogicQuest : RewardLogicBase {
	//выбрать квест, чтобы был титл, несмотря что он скрыт
	public QuestBuilding TargetQuestBuilding;

	public override void Launch()
	{
		if (TargetQuestBuilding != null)
		{
		}
	}
}
