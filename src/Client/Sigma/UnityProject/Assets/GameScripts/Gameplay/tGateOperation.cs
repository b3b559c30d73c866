/*
 * Stores information relevant after an unlock operation is performed.
 */
public class tGateOperation
{
	/// <summary>
	/// The constructor sets this to Pending, and fComplete is the only member that changes it, to
	/// Complete.
	/// </summary>
	private eGateOperationStatus mStatus;

	public tGateOperation( eGateUnlockMethod unlockMethod, tGateDef gateDef )
	{
		GateDef = gateDef;
		UnlockMethod = unlockMethod;
		mStatus = eGateOperationStatus.Pending;
	}
	
	/// <summary>
	/// GateDef and UnlockMethod are fixed in the constructor and only read afterwards.
	/// </summary>
	public tGateDef GateDef
	{
		get;
		private set;
	}
	
	public eGateUnlockMethod UnlockMethod
	{
		get;
		private set;
	}
	
	public bool IsComplete
	{
		get{ return mStatus == eGateOperationStatus.Complete; }
	}

	public void fComplete()
	{
		mStatus = eGateOperationStatus.Complete;
	}
}
