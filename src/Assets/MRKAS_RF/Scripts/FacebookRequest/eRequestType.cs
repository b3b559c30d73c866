// The kinds of Facebook app request; the names are written into and read back from the request's JSON data.
public enum eRequestType
{
	Challenge,
	GateKeyAsk,
	GateKeyAnswer,
	Invite,
	MagicAsk,
	MagicAnswer,
	WallPost,
	Unknown
}
