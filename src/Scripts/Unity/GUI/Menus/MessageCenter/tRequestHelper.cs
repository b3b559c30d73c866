// Localized texts of a Facebook request kind: the message-center line and the send dialog's title.
public static class tRequestHelper
{
    private const string cLocKeyPrefix = "Facebook_Request_";
    private const string cLocKeyMessageSuffix = "_Message";
    private const string cLocKeyTitleSuffix = "_Title";

    public static string fLocalizeMessage(eRequestType requestType)
    {
        return Localization.Localize(cLocKeyPrefix + requestType + cLocKeyMessageSuffix);
    }

    public static string fLocalizeTitle(eRequestType requestType)
    {
        return Localization.Localize(cLocKeyPrefix + requestType + cLocKeyTitleSuffix);
    }
}
