/// <summary>
/// Holds the player's magic amount. Reads return 100 while the inventory reports infinite magic,
/// and fReset sets the amount to 100. fModifyMagic stores the new value, then sends the getter's
/// result to the game server, which is 100 while infinite magic is present.
/// </summary>
public class tPlayerStatsData 
{
	float _magicAmount;
	
    public tPlayerStatsData( float magicAmount )
	{
		MagicAmount = magicAmount;
	}

	public float MagicAmount
	{ 
		get{ return tGame.Instance.Player.PlayerState.Inventory.fSTORE_InfiniteMagicPresent( ) ? 100 : _magicAmount; } 
		private set{ _magicAmount = value; } 
	}

	public void fReset()
	{
		MagicAmount = 100f;
	}

	public void fModifyMagic( float magicAmount )
	{
		MagicAmount = magicAmount;
		tGame.Instance.GameServer.fPlayerStatsMagicModify( MagicAmount );
	}
}
