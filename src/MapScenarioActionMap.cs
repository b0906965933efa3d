/*
 * Scenario step whose target lives on the level map. It uses the map camera and unlocks the map
 * while making only the target clickable. It moves the map view to the target and reports back
 * through the callback.
 */
using System.Collections.Generic;

/// <summary>
/// Инкапсулирует логику действия сценария с картой. Например описывает как двигать камеру карты к цели.
/// </summary>
public class MapScenarioActionMap : MapScenarioActionBase {
    public override void Init() {

        #region Инициализируем камеру для перемещения

        // The map camera is looked up by object name once and cached on MapCutScene.main. If no
        // object named MapCamera exists, targetObjCamera stays null.
        if (MapCutScene.main.mapCamera == null) {
            UnityEngine.GameObject mapCameraGo = UnityEngine.GameObject.Find("MapCamera");
            if (mapCameraGo) {
                MapCutScene.main.mapCamera = mapCameraGo.GetComponent<UnityEngine.Camera>();
            }
        }
        targetObjCamera = MapCutScene.main.mapCamera;

        #endregion
    }

    public override void ChangeClickableZone() {
        #region Меняем зону кликабельности

        MapCutScene.main.isMapLocked = false;
        MapCutScene.main.UIClickable(false);
        if (targetObj) {
            //делаем кликабельным только конкретную кнопку
            MapCutScene.main.clickableMapObjList.Add(targetObj);
        }
        #endregion
    }

    public override void ReturnClickableZone() {
        #region Возвращаем зону кликабельности

        // Undoes ChangeClickableZone; removing an object that is not in the list, such as a null
        // target, changes nothing.
        MapCutScene.main.clickableMapObjList.Remove(targetObj);
        MapCutScene.main.UIClickable(true);
        #endregion
    }

    public override void MoveCameraToTarget(Callback<UnityEngine.Transform> onFinished) {

        UnityEngine.Transform targetTr = targetObj.transform;

        MapCutScenaCameraSettings camSetting = null;
        // Instantiated level buttons carry their camera settings on a parent, and other targets
        // carry them on a child. When settings are found, the map zooms to their Zoom and moves to
        // the settings object instead of the target itself.
        if (targetObj.name == "LevelButton(Clone)")
        {
            camSetting = targetObj.GetComponentInParent<MapCutScenaCameraSettings>();
        }
        else {
            camSetting = targetObj.GetComponentInChildren<MapCutScenaCameraSettings>();
        }

        if (camSetting != null) {
            LevelMap.main.ZoomToValue(camSetting.Zoom);
            UnityEngine.Debug.LogFormat("mcsCamSett.Zoom = {0}", camSetting.Zoom);
            targetTr = camSetting.transform;

        }
        
        LevelMap.main.GoToTarget(targetTr, -1, onFinished);
        
    }
}
