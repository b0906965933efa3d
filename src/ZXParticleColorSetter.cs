/*
 * SetColor stores both colours but writes only the start colour into every particle system under
 * this object, inactive ones included.
 */
using UnityEngine;

/// <summary>
/// Colours the particles of its object.
/// </summary>
public class ZXParticleColorSetter : MonoBehaviour {
    public Color StartColor = Color.white;
    public Color FinishColor = Color.white;

    public void SetColor(Color start, Color finish) {
        StartColor = start;
        FinishColor = finish;
        foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>(true)) {
            ps.startColor = start;
        }
    }
}
