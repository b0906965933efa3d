using UnityEngine;

/// <summary>
/// A level's button on the map. Main-path buttons (path 0) open with last_open_level; a sub-level opens when the
/// indexer of its main level reaches its number.
/// </summary>
public class LevelButton : MonoBehaviour
{
	public int path;
	public int levelNumber;

	public bool IsOpen { get; private set; }
	public bool IsCurrent { get; private set; }

	public void Initialize()
	{
		Initialize(ProfileAssistant.main.local_profile);
	}

	public void Initialize(UserProfile profile)
	{
		int lastSubLevel;
		IsOpen = path == 0
			? levelNumber <= profile.last_open_level
			: profile.LastOpenLevelIndexer.TryGetValue(path, out lastSubLevel) && levelNumber <= lastSubLevel;
	}

	/// <summary>
	/// During a map tutorial, a click on a button in the clickable list reports the click; otherwise it does nothing.
	/// </summary>
	void OnPointerClick()
	{
		MapCutScene.MapObjectClicked(gameObject, null);
	}

	/// <summary>
	/// Marks the button of the current level.
	/// </summary>
	public static void ShowNextLevel()
	{
		var current = ProfileAssistant.main.local_profile.current_level;
		foreach (var button in LevelMap.main.levelButtons)
			button.IsCurrent = button.path == 0 && button.levelNumber == current;
	}
}
