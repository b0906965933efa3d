using UnityEngine;
using Berry.Utils;

/// <summary>
/// Crushes what lies in the field's slots; the last Awake sets main.
/// </summary>
public class FieldAssistant : MonoBehaviour {
    public static FieldAssistant main;

    void Awake() {
        main = this;
    }

    /// <summary>
    /// Destroys the block at coord, at once when immediate, else at the end of the frame; with crushChip the
    /// chip under it goes too, scored for who.
    /// </summary>
    public void BlockCrush(int2 coord, bool crushChip, DestroyByWho who, bool immediate) {
        Slot slot;
        if (!Slot.all.TryGetValue(coord, out slot) || !slot.block) {
            return;
        }
        if (immediate) {
            DestroyImmediate(slot.block.gameObject);
        } else {
            Destroy(slot.block.gameObject);
        }
        slot.block = null;
        if (crushChip && slot.chip) {
            slot.chip.logic.SetScoreForShow(who);
            slot.chip.DestroyChip();
        }
    }

    public void JellyCrush(int2 coord) {
        Slot slot;
        if (Slot.all.TryGetValue(coord, out slot) && slot.jelly) {
            Destroy(slot.jelly.gameObject);
            slot.jelly = null;
        }
    }
}
