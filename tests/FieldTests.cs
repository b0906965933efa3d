/*
 * Tests MixEffectArmageddon on slots laid along x. Crushing a chip puts a Jam of the given type on
 * its slot, then destroys the slot's block if it has one and otherwise the chip. Chips the slot
 * does not hold fail with a logged error. CrushFreezedObjectsRoutine empties the given list at
 * once and then crushes in waves by distance from the centre, one wave per delay.
 */
using System.Collections.Generic;
using System.Linq;
using Berry.Utils;
using MEC;
using UnityEngine;
using Xunit;

public class FieldTests : SceneTest
{
    TestScene scene;

    /// <summary>
    /// The slot sits at coord (x, 0), so its distance from the centre (2, 0) is |x − 2|.
    /// </summary>
    Slot Slot(int x)
    {
        var slot = scene.Add<Slot>("Slot" + x);
        slot.coord = new int2(x, 0);
        return slot;
    }

    /// <summary>
    /// Put only parents the object under the slot. Callers link it through slot.chip, block or
    /// jelly themselves.
    /// </summary>
    T Put<T>(Slot slot) where T : FieldObject => scene.Add<T>(typeof(T).Name, slot.gameObject);

    [Fact]
    public void CrushJamsTheSlotThenCrushesItsBlockOrDestroysItsChip()
    {
        TestScene.NewGame();
        scene = new TestScene();
        var blocked = Slot(0);
        var blockedChip = blocked.chip = Put<Chip>(blocked);
        blocked.block = Put<FieldObject>(blocked);
        var plain = Slot(1);
        var chip = plain.chip = Put<Chip>(plain);
        // emptyChip sits under Slot(2) without being its chip, and loose has no slot at all. Both
        // crushes return false, which accounts for the two ChipDestroying errors.
        var emptyChip = Put<Chip>(Slot(2));
        var loose = scene.Add<Chip>("Loose");
        scene.Start();

        Assert.True(MixEffectArmageddon.Crush(blockedChip, "honey"));
        Assert.True(MixEffectArmageddon.Crush(chip, "honey"));
        EngineHost.Step();
        Assert.Equal(("honey", "honey"), (blocked.GetComponent<Jam>().type, plain.GetComponent<Jam>().type));
        // On the blocked slot the block is destroyed and the chip survives.
        Assert.True(blocked.block == null && blockedChip);
        // The destroyed chip still reads its jam type and shows its score as BombExplotion.
        Assert.Equal(("honey", DestroyByWho.BombExplotion), (chip.jamType, chip.logic.scoreShownFor));
        Assert.True(chip == null && plain.chip == null);

        Assert.False(MixEffectArmageddon.Crush(emptyChip));
        Assert.False(MixEffectArmageddon.Crush(loose));
        Assert.Equal(2, EngineHost.Log.Count(line => line.StartsWith("Error: [ChipDestroying]")));
    }

    [Fact]
    public void FrozenObjectsAndJellyAreCrushedInWavesFromTheCentre()
    {
        TestScene.NewGame();
        scene = new TestScene();
        var slots = Enumerable.Range(0, 5).Select(Slot).ToArray();
        var frozen = slots.Select(s => (FieldObject)(s.chip = Put<Chip>(s))).ToList();
        foreach (var s in slots) s.jelly = Put<FieldObject>(s);
        scene.Start();
        var done = false;
        // Track sets done once the routine ends. The centre is (2, 0) and the waves are 0.1 s
        // apart.
        Timing.RunCoroutine(Track(MixEffectArmageddon.CrushFreezedObjectsRoutine(frozen, new int2(2, 0), "ice", 0.1f), () => done = true));
        Assert.Empty(frozen);
        // Slot 4 loses its chip before the first wave, so it never gets a Jam.
        Object.Destroy(slots[4].chip.gameObject);

        EngineHost.Step();
        // Wave at distance 0: only slot 2 is jammed and its jelly is gone.
        Assert.Equal(new[] { false, false, true, false, false }, slots.Select(s => s.GetComponent<Jam>() != null));
        Assert.True(slots[2].jelly == null && slots[1].jelly);
        EngineHost.Run(0.1f);
        // At distance 1, slots 1 and 3 follow.
        Assert.Equal(new[] { false, true, true, true, false }, slots.Select(s => s.GetComponent<Jam>() != null));
        Assert.False(done);
        EngineHost.Run(0.1f);
        // At distance 2, slot 0 is jammed but slot 4 is not. Jelly is still cleared on every slot,
        // slot 4 included.
        Assert.Equal(new[] { true, true, true, true, false }, slots.Select(s => s.GetComponent<Jam>() != null));
        Assert.True(done && slots.All(s => s.jelly == null));
    }

    /// <summary>
    /// Replays the routine's yielded waits unchanged, then calls onEnd once MoveNext returns false.
    /// </summary>
    static IEnumerator<float> Track(IEnumerator<float> routine, System.Action onEnd)
    {
        while (routine.MoveNext()) yield return routine.Current;
        onEnd();
    }
}
