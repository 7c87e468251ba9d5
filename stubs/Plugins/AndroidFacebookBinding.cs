// Stands in for the Facebook plugin (native Android). Sign-in is not rebuilt: init completes, there is never a
// session, and login, posting and token renewal come back failed through FacebookManager's events.
public static class AndroidFacebookBinding
{
	public static void init(string appId)
	{
	}

	public static string getAccessToken()
	{
		return string.Empty;
	}

	public static bool isSessionValid()
	{
		return false;
	}

	public static void login()
	{
		FacebookManager.LoginFailed();
	}

	public static void loginWithRequestedPermissions(string[] permissions)
	{
		FacebookManager.LoginFailed();
	}

	public static void showPostMessageDialog()
	{
		FacebookManager.DialogFailed();
	}

	public static void showPostMessageDialogWithOptions(string link, string linkName, string linkToImage, string caption)
	{
		FacebookManager.DialogFailed();
	}

	public static void extendAccessToken()
	{
		FacebookManager.FailedToExtendToken();
	}
}
