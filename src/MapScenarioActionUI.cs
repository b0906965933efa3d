/*
 * Scenario step whose target is a UI element. It locks the map, lifts the configured objects to
 * new sorting orders and hooks a one-shot click listener on the target. When the step ends, it
 * puts the after-tutorial orders in place. ChangeClickableZone must run before
 * ReturnClickableZone, because the return relies on the CanvasGroup and the object list that the
 * first call fills. No camera move happens; the callback fires at once.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

/// <summary>
/// Инкапсулирует логику действия сценария с элементом интерфейса. Например описывает как сделать кликабельным только этот элемент.
/// </summary>
public class MapScenarioActionUI : MapScenarioActionBase {

    private UnityEngine.UI.Button button;
    private UnityEngine.UI.Toggle toggle;

    public override void Init() {

        #region Инициализируем камеру для перемещения

        targetObjCamera = MapCutScene.main.fieldCamera;
        #endregion
    }

    public override void ChangeClickableZone() {
        MapCutScene.main.isMapLocked = true;
        #region Меняем зону кликабельности для туториального элемента
        if (targetObj) {//Элемент для которого невозможно найти фон
            //Заменить RayCast и добавить еще один canvas.
            //Необходимо чтобы объект не отбрасывал тень и был над маской

            ChangeRayCastMode(targetObj);
            // A Button on the target itself is preferred, then one in its children. Only if no
            // Button is found is a child Toggle used instead.
            UnityEngine.UI.Button butt = targetObj.GetComponent<UnityEngine.UI.Button>();
            if (butt == null) {
                butt = targetObj.GetComponentInChildren<UnityEngine.UI.Button>();
            }
            if (butt) {
                butt.onClick.AddListener(FinishItemShow); 
                button = butt;
            } else {
                UnityEngine.UI.Toggle tog = targetObj.GetComponentInChildren<UnityEngine.UI.Toggle>();
                if (tog) {
                    tog.onValueChanged.AddListener(FinishItemShowOnValueChanged);
                    toggle = tog;
                }
            }
        }
        #endregion
    }

    /// <summary>
    /// Fires on any change of the toggle, on or off. The listener removes itself, so the scenario
    /// is told only once.
    /// </summary>
    private void FinishItemShowOnValueChanged(bool state) {
        MapCutScene.main.ElementClicked();
        toggle.onValueChanged.RemoveListener(FinishItemShowOnValueChanged);
    }

    /// <summary>
    /// Reports the click to MapCutScene.main and unsubscribes, so later clicks no longer advance
    /// the scenario.
    /// </summary>
    private void FinishItemShow() {
        MapCutScene.main.ElementClicked();
        button.onClick.RemoveListener(FinishItemShow);
    }

    public override void ReturnClickableZone() {
        MapCutScene.main.isMapLocked = false;
        #region Возвращаем зону кликабельности изменений для туториального элемента
        if (targetObj) {
            ReturnToOriginalRaycastMode(targetObj);
        }
        #endregion
    }

    public void ChangeRayCastMode(GameObject target) {
        UnityEngine.CanvasGroup canvGr = target.GetComponent<UnityEngine.CanvasGroup>();
        if (canvGr == null) {
            canvGr = target.AddComponent<CanvasGroup>();
            canvGr.interactable = true;
            canvGr.blocksRaycasts = true;
            canvGr.alpha = 1f;
        }
        // ignoreParentGroups lets this group keep its own interactable and raycast settings
        // whatever parent CanvasGroups say.
        canvGr.ignoreParentGroups = true;
        MapCutScene.main.UIClickable(false);
        //Создаем канвас, заменяем значение Order in layers
        foreach (var item in data.sortingLayersDuringTutorSet) {
            // Each lifted object is recorded in the active scenario so SetNewLayersAfterTutors can
            // find it by name later. Every object must have a parent, because the parent's name is
            // read for logging.
            GameObject g = item.gameObj;
            MapCutScene.main.ActiveScenario.data.ObjectsForReturnClickableZone.Add(g);
            string goName = g.name;
            string goParentName = g.transform.parent.name;
            UnityEngine.Canvas canv = g.GetComponent<Canvas>();
            if (canv == null) {
                canv = g.AddComponent<UnityEngine.Canvas>();
            }
            int layer = item.sortingLayer;
            // overrideSorting lets this nested Canvas draw at its own sortingOrder instead of its
            // parent canvas's order.
            canv.overrideSorting = true;
            canv.sortingOrder = layer;
            DebugHelper.LogFormat(DebugName.MapTutorials, "CHANGE LAYER goName={0} goParentName={1} layer={2}", goName, goParentName, layer);
        }
        // Only the target is given a GraphicRaycaster here, not the lifted objects.
        UnityEngine.UI.GraphicRaycaster grRaycast = target.GetComponent<UnityEngine.UI.GraphicRaycaster>();
        if (grRaycast == null) {
            target.AddComponent<UnityEngine.UI.GraphicRaycaster>();
        }
    }

    public void ReturnToOriginalRaycastMode(GameObject target) {
        // Needs the CanvasGroup that ChangeRayCastMode found or added. The Canvas, CanvasGroup and
        // GraphicRaycaster added there stay in place; only their settings change back.
        UnityEngine.CanvasGroup canvGr = target.GetComponent<UnityEngine.CanvasGroup>();
        canvGr.ignoreParentGroups = false;
        MapCutScene.main.UIClickable(true);

        SetNewLayersAfterTutors();

    }

    void SetNewLayersAfterTutors() {
        foreach (var item in data.sortingLayersAfterTutorSet) {
            GameObject g = item.gameObj;
            string goName = g.name;
            string goParentName = g.transform.parent.name;
            // Takes the first recorded object with the same name and removes it, so entries that
            // share a name pair off in order. For example, with two recorded objects named Panel,
            // the first entry takes the first one and the second entry takes the second. Every
            // entry needs a recorded match that carries a Canvas.
            GameObject go = MapCutScene.main.ActiveScenario.data.ObjectsForReturnClickableZone.Where(x => x.name == goName).FirstOrDefault();
            string goNewName = go.name;
            string goNewParentName = go.transform.parent.name;
            MapCutScene.main.ActiveScenario.data.ObjectsForReturnClickableZone.Remove(go);

            int layer = item.sortingLayer;
            UnityEngine.Canvas canv = go.GetComponent<Canvas>();
            canv.sortingOrder = layer;
            DebugHelper.LogFormat(DebugName.MapTutorials, "RETURN LAYER goName={0} goParentName={1} layer={2}", goNewName, goNewParentName, layer);
            DebugHelper.LogFormat(DebugName.MapTutorials, "NEW ORIENT LAYERS DURING RETURN goName={0} goParentName={1} layer={2}", g, goParentName, layer);
        }

    }

    /// <summary>
    /// Destroys the target's GraphicRaycaster at once and waits a frame. Unity's == treats a
    /// destroyed component as null, so the loop then ends without extra frames.
    /// </summary>
    IEnumerator<float> RemoveRaycastAndCanvas(UnityEngine.GameObject target) {

        UnityEngine.UI.GraphicRaycaster grRaycast = target.GetComponent<UnityEngine.UI.GraphicRaycaster>();
        UnityEngine.Object.DestroyImmediate(grRaycast);
        yield return MEC.Timing.WaitForOneFrame;
        while (grRaycast != null) {
            yield return 0;
        }
    }

    IEnumerator<float> RemoveCanvas(UnityEngine.GameObject g) {
        yield return MEC.Timing.WaitForOneFrame;
        UnityEngine.Canvas canvasScr = g.GetComponent<UnityEngine.Canvas>();
        UnityEngine.Object.DestroyImmediate(canvasScr);
    }

    /// <summary>
    /// No camera move for UI targets; the callback gets a null transform straight away.
    /// </summary>
    public override void MoveCameraToTarget(Callback<UnityEngine.Transform> onFinished) {
        if (onFinished != null) {
            onFinished(null);
        }
    }
}
