using UnityEngine;

/// <summary>
/// Base of the effects of two mixed bombs on the field.
/// </summary>
public abstract class MixEffect : MonoBehaviour {
}
