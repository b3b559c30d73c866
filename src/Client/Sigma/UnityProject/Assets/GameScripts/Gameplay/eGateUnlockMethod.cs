/// <summary>
/// The means by which a gate is unlocked; None names no method.
/// </summary>
public enum eGateUnlockMethod
{
	None,
	Medals,
	Keys,
	KeyRing
}
