/*
 * Crushes field objects for an armageddon mix effect. Crush destroys whatever block or chip sits
 * in an object's slot. CrushFreezedObjectsRoutine schedules those crushes plus a jelly crush on
 * every board slot, each delayed by its ring distance from a centre so the wave spreads outward.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using MEC;
using Berry.Utils;

public class MixEffectArmageddon : MixEffect {

    public static void Launch(List<FieldObject> objects) {
    }

    public static bool Crush(FieldObject fieldObject, string jamType = "") {
        var chipBase = fieldObject as AChipBase;
        if (chipBase) {
            chipBase.chip.busy = false; //Надо для того, чтобы разбись чипы с лепестками, у которых есть анимация umount

        }     

        // The slot's contents are crushed, not the object as such, and a block wins over a chip.
        // An empty slot is logged and returns false. A non-chip object without a slot returns
        // false silently.
        Slot s = fieldObject.GetSlot();
        if (s) {
            Jam.JamIt(s, jamType);

            fieldObject.destroying = false;
            if (s.block) {
                FieldAssistant.main.BlockCrush(s.coord, false, DestroyByWho.BombExplotion, false);
                return true;
            } else if (s.chip) {
                Chip chip = s.chip;
                chip.jamType = jamType;
                chip.logic.SetScoreForShow(DestroyByWho.BombExplotion); //анимацию +score происходит в бомб. стратегии
                chip.DestroyChip();
                return true;
            } else {
                DebugHelper.LogErrorFormat(DebugName.ChipDestroying, "У слота нет ни блока ни чипа. FieldObject {0}, slot {1}", fieldObject.gameObject.name, s.coord.ToString());
            }
        } else if (fieldObject is AChipBase) {
            DebugHelper.LogErrorFormat(DebugName.ChipDestroying, "Нет слота у объекта {0}, ID {1}", fieldObject.gameObject.name, chipBase.chip.mObjectCounter);
        }
        return false;
    }

    protected static IEnumerator<float> CrushJellyWithDelayRoutine(float delay, Slot s) {
        yield return Timing.WaitForSeconds(delay);
        FieldAssistant.main.JellyCrush(s.coord);
    }

    protected static IEnumerator<float> CrushWithDelayRoutine(float delay, FieldObject fieldObject, string jamType = "") {
        yield return Timing.WaitForSeconds(delay);
        Crush(fieldObject, jamType);
    }

    public static IEnumerator<float> CrushFreezedObjectsRoutine(List<FieldObject> freezedObjects, int2 center, string jamType = "", float interval = 0.02f) {
        float maxDelay = 0;
        foreach (var fo in freezedObjects) {
            // The delay grows with Chebyshev distance. With center (3,3), a slot at (5,2) gives
            // max(2,1) = 2, so 2 × 0.02 = 0.04 s. Each object's slot must exist here.
            float delay = interval * Mathf.Max(Mathf.Abs(center.x - fo.GetSlot().coord.x), Mathf.Abs(center.y - fo.GetSlot().coord.y));
            if (delay > maxDelay)
                maxDelay = delay;
            // CancelWith drops the pending crush if that object's GameObject is gone before its
            // delay ends.
            Timing.RunCoroutine(CrushWithDelayRoutine(delay, fo, jamType).CancelWith(fo.gameObject));
        }
        // The caller's list is emptied; the scheduled crushes keep their own references.
        freezedObjects.Clear();

        foreach (Slot s in Slot.all.Values) {
            float delay = interval * Mathf.Max(Mathf.Abs(center.x - s.coord.x), Mathf.Abs(center.y - s.coord.y));
            if (delay > maxDelay)
                maxDelay = delay;
            Timing.RunCoroutine(CrushJellyWithDelayRoutine(delay, s).CancelWith(s.gameObject));
        }

        // Yielding on this routine resumes the caller only once the last scheduled crush has
        // started.
        yield return Timing.WaitForSeconds(maxDelay);
    }
}
