/*
 * Contract for native helper features: mail and SMS composers, alerts, web pages, rating and
 * review prompts, and local notifications. Init takes a parameter object, and IsBusy, IsAvailable,
 * IsEmailAvailable and IsSMSAvailable let callers check the service before using a feature.
 */
using UnityEngine;

public interface ILgEtceteraApi
{
	void Init(LgEtceteraManagerParams initParams);
	bool IsBusy();
	bool IsAvailable();
	
	void ShowMailComposer( string toAddress, string subject, string body, bool isHTML ); //open email composer
	void ShowLoadingProgress( bool bShow );
	void PromptForRating();
	void ShowWebPage( string URL );
	void ShowAlertWithTitleMessageAndButton( string title, string message, string buttonName );
	/// <summary>
	/// Takes separate store links for Android and iOS.
	/// </summary>
	void AskForReviewNow (string title , string message , string androidLink , string iOSLink);
	void AskForReview();
	
	void ShowSMSComposer( string message ); //open sms composer
	bool IsEmailAvailable();
	bool IsSMSAvailable();
	
	/// <summary>
	/// The delay is a long count of milliseconds, so it can exceed the int range.
	/// </summary>
	void SetLocalNotification( string message, string header, long millisecondsUntilDisplay );
	void ClearLocalNotifications();
}
