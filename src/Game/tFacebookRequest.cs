/// <summary>
/// Holds one Facebook request: its type, id, sender name, sender id and message, all set only in
/// the constructor behind private setters. Invalid is a shared placeholder with Unknown type and
/// empty strings. ToString prints each field on its own labelled line.
/// </summary>
public class tFacebookRequest
{
	public		static		readonly	tFacebookRequest	Invalid				= new tFacebookRequest(eRequestType.Unknown,	string.Empty,	string.Empty,	string.Empty,	string.Empty);

	public	eRequestType	RequestType	{ get; private set; }
	public	string			RequestId	{ get; private set; }
	public	string			SenderName	{ get; private set; }
	public	string			SenderId	{ get; private set; }
	public	string			Message		{ get; private set; }

	public tFacebookRequest(eRequestType requestType, string requestId, string senderName, string senderId, string message)
	{
		RequestType	= requestType;
		RequestId	= requestId;
		SenderName	= senderName;
		SenderId	= senderId;
		Message		= message;
	}

	public override string ToString()
	{
		string output = string.Format("RequestType: {0}\nRequestId: {1}\nSenderName: {2}\nSenderId: {3}\nMessage: {4}",
									RequestType, RequestId, SenderName, SenderId, Message);
		return output;
	}
}
