using UnityEngine;

/// <summary>
/// An object on the field; it sits in the slot it is a child of.
/// </summary>
public class FieldObject : MonoBehaviour {
    public bool destroying;

    public Slot GetSlot() {
        return transform.parent ? transform.parent.GetComponent<Slot>() : null;
    }
}
