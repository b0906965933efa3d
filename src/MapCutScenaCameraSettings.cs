using UnityEngine;

/// <summary>
/// The zoom a map tutorial uses when it aims at this object.
/// </summary>
public class MapCutScenaCameraSettings : MonoBehaviour {
    public float Zoom;
}
