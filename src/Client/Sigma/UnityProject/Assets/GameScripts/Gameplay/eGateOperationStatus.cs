/// <summary>
/// Whether a gate operation is still pending or complete.
/// </summary>
public enum eGateOperationStatus
{
	Pending,
	Complete
}
