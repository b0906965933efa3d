using UnityEngine;

/// <summary>
/// Jam on a slot, of a type.
/// </summary>
public class Jam : MonoBehaviour {
    public string type;

    /// <summary>
    /// Jams the slot with the type; an empty type jams nothing.
    /// </summary>
    public static void JamIt(Slot slot, string type) {
        if (string.IsNullOrEmpty(type)) {
            return;
        }
        Jam jam = slot.GetComponent<Jam>();
        if (jam == null) {
            jam = slot.gameObject.AddComponent<Jam>();
        }
        jam.type = type;
    }
}
