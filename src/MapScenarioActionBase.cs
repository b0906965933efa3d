using UnityEngine;

/// <summary>
/// One step of a map tutorial, aimed at targetObj.
/// </summary>
public abstract class MapScenarioActionBase : MonoBehaviour {
    public GameObject targetObj;
    public Camera targetObjCamera;
    public MapScenarioData data = new MapScenarioData();

    public abstract void Init();
    public abstract void MoveCameraToTarget(Callback<Transform> onFinished);
    public abstract void ChangeClickableZone();
    public abstract void ReturnClickableZone();
}
