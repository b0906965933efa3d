/// <summary>
/// Base of the chip objects on the field.
/// </summary>
public abstract class AChipBase : FieldObject {
    public Chip chip {
        get { return GetComponent<Chip>(); }
    }
}
