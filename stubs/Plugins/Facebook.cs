// Stands in for the Facebook plugin's Graph API client (an outside service). Not rebuilt: every request comes back
// failed, with no result, on the next frame.
using System;

public class Facebook
{
	public static readonly Facebook instance = new Facebook();

	public void graphRequest(string path, Action<string, object> completionHandler)
	{
		FacebookManager.Answer(() => completionHandler("Facebook is not available: " + path, null));
	}
}
