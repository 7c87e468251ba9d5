using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// Android handler for the Etcetera API; its ready state is the API. No native Etcetera binding
/// is part of this build, so each request is logged and a native screen counts as closed at once.
/// </summary>
public class LgEtceteraAndroidFsm : LgEtceteraApiHandlerFsm
{
	public class ReadyState : LgFsmState, ILgEtceteraApi
	{
		protected LgEtceteraAndroidFsm mainFsm;
		
		public ReadyState(LgEtceteraAndroidFsm parent) : base(parent)
		{
			mainFsm = parent;
		}
		
		void Log(string msg)
		{
			LgBaseClass.DebugLog(msg, "LgEtcetera");
		}
		
		public void Init(LgEtceteraManagerParams initParams)
		{
			mainFsm.initParams = initParams;
		}
		
		public bool IsBusy()
		{
			return false;
		}
		
		public bool IsAvailable()
		{
			return true;
		}
		
		public void ShowMailComposer(string toAddress, string subject, string body, bool isHTML)
		{
			Log("Mail composer to " + toAddress + ": " + subject);
			LgEtceteraWrapper.onlyInstance.FireMailComposerComplete();
		}
		
		public void ShowLoadingProgress(bool bShow)
		{
			mainFsm._ShowLoading(bShow);
		}
		
		public void PromptForRating()
		{
			Log("Rating prompt");
			LgEtceteraWrapper.onlyInstance.FireRatingComplete();
		}
		
		public void ShowWebPage(string URL)
		{
			Log("Web page: " + URL);
			LgEtceteraWrapper.onlyInstance.FireReturnedFromWeb();
		}
		
		public void ShowAlertWithTitleMessageAndButton(string title, string message, string buttonName)
		{
			Log("Alert: " + title + " - " + message + " [" + buttonName + "]");
		}
		
		public void AskForReviewNow(string title, string message, string androidLink, string iOSLink)
		{
			Log("Review prompt: " + title + " - " + message + " (" + androidLink + ")");
			LgEtceteraWrapper.onlyInstance.FireRatingComplete();
		}
		
		/// <summary>
		/// Uses the review prompt given to Init.
		/// </summary>
		public void AskForReview()
		{
			LgEtceteraManagerParams p = mainFsm.initParams;
			AskForReviewNow(p.ReviewPrompt_RatingPromptTitle, p.ReviewPrompt_RatingPromptText, p.ReviewPrompt_Package, string.Empty);
		}
		
		public void ShowSMSComposer(string message)
		{
			Log("SMS composer: " + message);
			LgEtceteraWrapper.onlyInstance.FireSMSComposerComplete();
		}
		
		public bool IsEmailAvailable()
		{
			return false;
		}
		
		public bool IsSMSAvailable()
		{
			return false;
		}
		
		public void SetLocalNotification(string message, string header, long millisecondsUntilDisplay)
		{
			Log("Local notification in " + millisecondsUntilDisplay + " ms: " + header + " - " + message);
		}
		
		public void ClearLocalNotifications()
		{
			Log("Local notifications cleared");
		}
	}
	
	private ReadyState readyState;
	private LgEtceteraManagerParams initParams = new LgEtceteraManagerParams();
	
	public LgEtceteraAndroidFsm()
	{
		readyState = new ReadyState(this);
		SwapState(readyState);
	}
	
	public override ILgEtceteraApi GetApi()
	{
		LgBaseClass.DebugAssert(CurrentState != null, "Requested state should never be null.");
		return CurrentState as ILgEtceteraApi;
	}
	
	/// <summary>
	/// Nested show and hide calls share one indicator, which is up while the count is above zero.
	/// </summary>
	public override void _ShowLoading(bool bShow)
	{
		loadingIndicatorCount += bShow ? 1 : -1;
		LgBaseClass.DebugLog("Loading indicator count: " + loadingIndicatorCount, "LgEtcetera");
	}
}
