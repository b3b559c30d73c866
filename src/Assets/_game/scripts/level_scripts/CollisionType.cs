/// <summary>
/// Phase of a contact: begun, ongoing or ended.
/// </summary>
public enum CollisionType {
    Enter,
    Stay,
    Exit
}
