// A Facebook request the player received: its kind, whether it is accepted without asking, and what accepting does.
public interface iRequest
{
	eRequestType RequestType { get; }
	bool AutoAccept { get; }
	tFacebookRequest FacebookRequest { get; }
	void fAccept();
	bool fValidate();
}
