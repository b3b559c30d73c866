/// <summary>
/// Bundles a post's caption, description, image URL and recipient id, assigned only in the
/// constructor and readable but not settable from outside the class.
/// </summary>
public class tPendingPostRequest
{
	public tPendingPostRequest(string caption, string description, string imageUrl, string recipientId)
	{
		Caption = caption;
		Description = description;
		ImageUrl = imageUrl;
		RecipientId = recipientId;
	}

	public string Caption { get; private set; }

	public string Description { get; private set; }

	public string ImageUrl { get; private set; }

	public string RecipientId { get; private set; }
}
