// An item held in the player's inventory (tInventoryData's item instances).
public interface iInvItemInstance
{
}
