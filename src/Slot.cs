using System.Collections.Generic;
using UnityEngine;
using Berry.Utils;

/// <summary>
/// A cell of the field with its chip, block and jelly; every awake slot is in all by its coord.
/// </summary>
public class Slot : MonoBehaviour {
    public static readonly Dictionary<int2, Slot> all = new Dictionary<int2, Slot>();

    public int2 coord;
    public Chip chip;
    public FieldObject block;
    public FieldObject jelly;

    void Awake() {
        all[coord] = this;
    }

    void OnDestroy() {
        if (all.ContainsKey(coord) && all[coord] == this) {
            all.Remove(coord);
        }
    }
}
