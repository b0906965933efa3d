using UnityEngine;

/// <summary>
/// The map object a flying icon hangs from before it flies.
/// </summary>
public class FlyerTarget : MonoBehaviour
{
}
