/// <summary>
/// A chip in a slot; every chip gets its own mObjectCounter.
/// </summary>
public class Chip : AChipBase {
    private static int sObjectCounter;

    public bool busy;
    public string jamType;
    public ChipLogic logic = new ChipLogic();
    public int mObjectCounter;

    void Awake() {
        mObjectCounter = ++sObjectCounter;
    }

    /// <summary>
    /// Leaves its slot and is destroyed at the end of the frame.
    /// </summary>
    public void DestroyChip() {
        destroying = true;
        Slot slot = GetSlot();
        if (slot && slot.chip == this) {
            slot.chip = null;
        }
        Destroy(gameObject);
    }
}
