// Which friends tFriendSelector lists: all of them, or only those without the game.
public enum eFriendSearchType
{
    All,
    AppNotInstalled
}
