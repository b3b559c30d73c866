// The boosts a player can take into a level; the order is an index (LevelNodeData's boost sprites).
public enum PlayerBoost
{
    GemMagnet,
    FireShield,
    StarFinder,
    NOT_YET_AVAILABLE_TruePath,
    EzTime,
    SwiftGuide
}
