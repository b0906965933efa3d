/// <summary>
/// The side a cloud points to; the name of each cloud template ends with one.
/// </summary>
public enum DialogCloudDirection
{
    Left,
    Right,
    Up,
    Down
}
