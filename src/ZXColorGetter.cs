using UnityEngine;

/// <summary>
/// The colours an object gives the particles launched from it.
/// </summary>
public class ZXColorGetter : MonoBehaviour {
    public Color StartColor = Color.white;
    public Color FinishColor = Color.white;
}
