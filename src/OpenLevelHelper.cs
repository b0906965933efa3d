/*
 * Opens levels in two phases. OpenLevelsInRealProfile first copies the real profile to the temp
 * profile, then adds an optional item, raises last_open_level, increments current_level, records
 * sub-level maxima and writes to the device. OpenLevelsCoroutine then replays the change on
 * local_profile with TempProfileUsed set. It steps last_open_level one level at a time, re-checks
 * every map building and initializes buttons and sub-levels. At the end it queues a
 * ShowCurrentLevel event that advances current_level and pans to it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class OpenLevelHelper : MonoBehaviour
{
    public OpenLevelHelper()
    {
    }

    public void OpenLevelsInRealProfile(int openLevelsTo, InventoryItemInfo itemsToAdd = null)
    {
        ProfileAssistant.main.TempProfileUsed = false;
        // The copy is taken before any change, so it holds the pre-purchase values.
        ProfileAssistant.main.CopyProfileToTemp();

        if (itemsToAdd != null)
        {
            // The item is added even when no new levels open.
            ProfileAssistant.main.RealLocalProfile[itemsToAdd.ItemID] += itemsToAdd.Count;
        }

        var levelFrom = ProfileAssistant.main.RealLocalProfile.last_open_level;
        var levelTo = openLevelsTo;
        var levels = levelTo - levelFrom;

        // Saves and returns when the target does not lie beyond the last open level, e.g. last 12
        // and target 12 gives 0.
        if (levels <= 0)
        {
            UserProfileUtils.WriteLocalProfileOnDevice();
            return;
        }

        ProfileAssistant.main.RealLocalProfile.last_open_level = levelTo;
        // current_level rises by exactly one, however many levels open.
        ProfileAssistant.main.RealLocalProfile.current_level++;

        var index = 1;
        // E.g. going from 12 to 14 visits 13 and 14. For each, it stores the highest levelNumber
        // among buttons whose path equals that number; numbers without such buttons are left
        // unset.
        while (levelFrom + index <= levelTo)
        {
            var lvlButtons = LevelMap.main.levelButtons.FindAll(but => but.path == (levelFrom + index));
            if (lvlButtons.Count > 0)
            {
                ProfileAssistant.main.RealLocalProfile.LastOpenLevelIndexer[levelFrom + index] = lvlButtons.Max(x => x.levelNumber);
            }

            index++;
        }

        UserProfileUtils.WriteLocalProfileOnDevice();
    }    

    public void OpenLevels(int openLevelsTo, Animator buildingAnimator = null)
    {
        StartCoroutine(OpenLevelsCoroutine(openLevelsTo, buildingAnimator));
    }

    /// <summary>
    /// With nothing to open, it removes the OpenLevels event, clears the temp profile and exits.
    /// </summary>
    private IEnumerator OpenLevelsCoroutine(int openLevelsTo, Animator buildingAnimator)
    {
        ProfileAssistant.main.TempProfileUsed = true;

        var levelFrom = ProfileAssistant.main.local_profile.last_open_level;
        var levelTo = openLevelsTo;
        var levels = levelTo - levelFrom;

        if (levels <= 0)
        {
            MapEventAssistant.main.RemoveEvent(MapEventNames.OpenLevels, true);

            ProfileAssistant.main.TempProfileUsed = false;
            ProfileAssistant.main.ClearTempProfile();

            yield break;
        }

        var levelsMap = Level.GetCurrentWorldLevels();

        var levelButtons = LevelMap.main.levelButtons;

        var index = 1;

        var cameraTarget = transform.FindDeepChild("cameraTarget", false);
        if (cameraTarget)
        {
            LevelMap.main.GoToTarget(cameraTarget, -1f, null, true);
        }

        yield return new WaitForSeconds(1.5f);

        // дождаться окончания анимации постройки (если она была)
        if (buildingAnimator != null)
        {
            // Polls animator layer 0 every frame until the Show state ends.
            var animatorState = buildingAnimator.GetCurrentAnimatorStateInfo(0);

            while (animatorState.IsName("Show"))
            {
                yield return 0;

                animatorState = buildingAnimator.GetCurrentAnimatorStateInfo(0);
            }
        }


        // запомнитить список построек
        var buildings = LevelMap.main.mapBuildings;

        // E.g. from 12 to 14: after 0.3 s last_open_level becomes 13, every building is re-checked
        // with 13, and main-path button 13 is set up. index rises before the button check, so the
        // loop ends even when no button is found.
        while (levelFrom + index <= levelTo)
        {
            yield return new WaitForSeconds(0.3f);

            ProfileAssistant.main.local_profile.last_open_level = levelFrom + index;

            foreach (var building in buildings)
            {
                building.CheckState(ProfileAssistant.main.local_profile.current_level, levelFrom + index);
            }

            var button = levelButtons.Find(x => (x.path == 0 && x.levelNumber == (levelFrom + index)));

            index++;

            if (button)
            {
                button.Initialize(ProfileAssistant.main.local_profile);
                LevelMap.main.GoToTarget(button.transform, 2f, null, false);

                // For main-path levels in the world map, the indexer stores the highest
                // levelNumber among that level's entries.
                if (button.path == 0 && levelsMap.ContainsKey(button.levelNumber))
                {
                    var maxLevelProfile = levelsMap[button.levelNumber].Max(x => x.levelNumber);
                    ProfileAssistant.main.local_profile.LastOpenLevelIndexer[button.levelNumber] = maxLevelProfile;
                }

                // другие этапы и миниуровни
                var subLevelButtons = levelButtons.FindAll(but => but.path == button.levelNumber);

                if (subLevelButtons.Count > 0)
                {
                    // Sorted ascending so sub-levels open in order. They run in a separate
                    // coroutine, concurrently with the main loop.
                    subLevelButtons.Sort((x, y) => {
                        if (x.levelNumber > y.levelNumber) return 1;
                        if (x.levelNumber < y.levelNumber) return -1;
                        return 0;
                    });

                    StartCoroutine(OpenSubLevelsCoroutine(subLevelButtons));
                }
            }
        }

        // подвинуть камеру в сторону текущего уровня
        MapEventAssistant.main.AddEvent(MapEventNames.ShowCurrentLevel, GoToCurrentLevel, 9, true, false, true, true);

        MapEventAssistant.main.RemoveEvent(MapEventNames.OpenLevels, true);
    }

    /// <summary>
    /// Overwrites the indexer for the parent path on each step, so it ends at the highest
    /// sub-level.
    /// </summary>
    private IEnumerator OpenSubLevelsCoroutine(List<LevelButton> subLevelButtons)
    {
        foreach (var sb in subLevelButtons)
        {
            yield return new WaitForSeconds(0.3f);

            ProfileAssistant.main.local_profile.LastOpenLevelIndexer[sb.path] = sb.levelNumber;
            sb.Initialize(ProfileAssistant.main.local_profile);
        }
    }

    private void GoToCurrentLevel(object param)
    {
        ZXInteraction.SetGlobalInteraction(false);

        StartCoroutine(GoToCurrentLevelCorrotine());
    }

    /// <summary>
    /// After 0.3 s it increments current_level and pans to that main-path button. On arrival it
    /// removes the event, shows the next level, re-checks all buildings and restores input. Without
    /// a button it only restores input. The save runs right after the pan starts, in both cases.
    /// </summary>
    private IEnumerator GoToCurrentLevelCorrotine()
    {
        yield return new WaitForSeconds(0.3f);

        ProfileAssistant.main.local_profile.current_level++;

        var currLevelButton = LevelMap.main.levelButtons.Find(
            x => (x.path == 0 && x.levelNumber == ProfileAssistant.main.local_profile.current_level)
        );

        if (currLevelButton)
        {
            LevelMap.main.GoToTarget(currLevelButton.transform, -1, tr => {
                MapEventAssistant.main.RemoveEvent(MapEventNames.ShowCurrentLevel, true);

                LevelButton.ShowNextLevel();

                Building.CheckAllBuildingStates(ProfileAssistant.main.local_profile.current_level, ProfileAssistant.main.local_profile.last_open_level);

                ZXInteraction.SetGlobalInteraction(true);
            }, false);
        }
        else
        {
            ZXInteraction.SetGlobalInteraction(true);
        }

        ProfileAssistant.main.SaveUserInventory();
    }
}
