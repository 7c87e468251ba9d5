using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// Android handler for the Etcetera API; its ready state is the API. Each request goes to the
/// native binding, and the plugin's closed events are passed on to the wrapper's listeners.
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
		
		public void Init(LgEtceteraManagerParams initParams)
		{
			mainFsm.initParams = initParams;
		}
		
		/// <summary>
		/// Busy while a page, composer or review prompt the plugin opened is still showing.
		/// </summary>
		public bool IsBusy()
		{
			return EtceteraAndroid.isShowing();
		}
		
		public bool IsAvailable()
		{
			return EtceteraAndroid.isAvailable();
		}
		
		public void ShowMailComposer(string toAddress, string subject, string body, bool isHTML)
		{
			EtceteraAndroid.showMailComposer(toAddress, subject, body, isHTML);
		}
		
		public void ShowLoadingProgress(bool bShow)
		{
			mainFsm._ShowLoading(bShow);
		}
		
		/// <summary>
		/// The same review prompt as AskForReview.
		/// </summary>
		public void PromptForRating()
		{
			AskForReview();
		}
		
		public void ShowWebPage(string URL)
		{
			EtceteraAndroid.showWebPage(URL);
		}
		
		public void ShowAlertWithTitleMessageAndButton(string title, string message, string buttonName)
		{
			EtceteraAndroid.showAlert(title, message, buttonName);
		}
		
		/// <summary>
		/// Only the Android link is used.
		/// </summary>
		public void AskForReviewNow(string title, string message, string androidLink, string iOSLink)
		{
			EtceteraAndroid.showReviewPrompt(title, message, androidLink);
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
			EtceteraAndroid.showSmsComposer(message);
		}
		
		public bool IsEmailAvailable()
		{
			return EtceteraAndroid.mailApp;
		}
		
		public bool IsSMSAvailable()
		{
			return EtceteraAndroid.smsApp;
		}
		
		public void SetLocalNotification(string message, string header, long millisecondsUntilDisplay)
		{
			EtceteraAndroid.scheduleNotification(header, message, millisecondsUntilDisplay);
		}
		
		public void ClearLocalNotifications()
		{
			EtceteraAndroid.clearNotifications();
		}
	}
	
	private ReadyState readyState;
	private LgEtceteraManagerParams initParams = new LgEtceteraManagerParams();
	
	public LgEtceteraAndroidFsm()
	{
		readyState = new ReadyState(this);
		
		GameObject gameObject = GameObject.Find("EtceteraAndroidManager");
		
		LgBaseClass.DebugAssert(gameObject == null, "There should not be one of these in the scene already!");
		
		// DontDestroyOnLoad keeps the manager object, and its events, alive across scene loads.
		if (gameObject == null)
		{
			gameObject = new GameObject("EtceteraAndroidManager");
			gameObject.AddComponent("EtceteraAndroidManager");
			UnityEngine.Object.DontDestroyOnLoad(gameObject);
		}
		
		SwapState(readyState);
		
		EtceteraAndroidManager.webPageClosedEvent		+= webPageClosed;
		EtceteraAndroidManager.mailComposerClosedEvent	+= mailComposerClosed;
		EtceteraAndroidManager.smsComposerClosedEvent	+= smsComposerClosed;
		EtceteraAndroidManager.reviewPromptClosedEvent	+= reviewPromptClosed;
	}
	
	#region Etcetera Event Response Behaviour
	
	void webPageClosed()
	{
		LgEtceteraWrapper.onlyInstance.FireReturnedFromWeb();
	}
	
	void mailComposerClosed()
	{
		LgEtceteraWrapper.onlyInstance.FireMailComposerComplete();
	}
	
	void smsComposerClosed()
	{
		LgEtceteraWrapper.onlyInstance.FireSMSComposerComplete();
	}
	
	void reviewPromptClosed()
	{
		LgEtceteraWrapper.onlyInstance.FireRatingComplete();
	}
	
	#endregion Etcetera Event Response Behaviour
	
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
		if (loadingIndicatorCount > 0)
		{
			EtceteraAndroid.showSpinner();
		}
		else
		{
			EtceteraAndroid.hideSpinner();
		}
	}
}
