using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays map tutorials: each action of a scenario in turn moves the camera, changes the clickable zone, waits
/// for the element's click and gives the zone back. The last Awake sets main.
/// </summary>
public class MapCutScene : MonoBehaviour {
    public static MapCutScene main;
    public static bool isPlaying;

    public event Action OnFinishScenarioEvent;

    public Camera mapCamera;
    public Camera fieldCamera;
    /// <summary>
    /// The group over the game's UI that UIClickable turns on and off.
    /// </summary>
    public CanvasGroup UIGroup;
    public bool isMapLocked;
    public List<GameObject> clickableMapObjList = new List<GameObject>();
    public MapScenario ActiveScenario;

    private bool mElementClicked;

    void Awake() {
        main = this;
    }

    public void UIClickable(bool clickable) {
        if (UIGroup) {
            UIGroup.blocksRaycasts = clickable;
        }
    }

    public void ElementClicked() {
        mElementClicked = true;
    }

    /// <summary>
    /// A player's click on a map object: ignored while input is off and, during a tutorial, for an object
    /// outside the clickable list; else onClick, when given, runs and a playing tutorial hears of the click.
    /// </summary>
    public static void MapObjectClicked(GameObject obj, Action onClick) {
        if (!ZXInteraction.IsOn || (isPlaying && !main.clickableMapObjList.Contains(obj))) {
            return;
        }
        bool tutorialStep = isPlaying;
        if (onClick != null) {
            onClick();
        }
        if (tutorialStep) {
            main.ElementClicked();
        }
    }

    public void PlayScenario(MapScenario scenario) {
        StartCoroutine(PlayScenarioRoutine(scenario));
    }

    IEnumerator PlayScenarioRoutine(MapScenario scenario) {
        isPlaying = true;
        ActiveScenario = scenario;
        foreach (var action in scenario.actions) {
            action.Init();
            bool arrived = false;
            action.MoveCameraToTarget(target => arrived = true);
            while (!arrived) {
                yield return null;
            }
            mElementClicked = false;
            action.ChangeClickableZone();
            while (!mElementClicked) {
                yield return null;
            }
            action.ReturnClickableZone();
        }
        isPlaying = false;
        if (OnFinishScenarioEvent != null) {
            OnFinishScenarioEvent();
        }
    }
}
