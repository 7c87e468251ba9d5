// Stands in for the Etcetera plugin's binding (native Android: alerts, web pages, mail and SMS composers, the review
// prompt, the loading spinner and local notifications). It plays a phone with a mail app that can send SMS
// (mailApp, smsApp): it answers on an Android player only, keeps the alert last shown, the page last opened, the
// spinner on or off and the notifications scheduled until they are cleared (none is ever displayed), and is busy while
// a page, composer or review prompt is open; the player closes each on the next frame, which EtceteraAndroidManager
// reports.
using System.Collections.Generic;
using UnityEngine;

public static class EtceteraAndroid
{
	public static bool mailApp = true;
	public static bool smsApp = true;
	public static string alert;
	public static string page;
	public static bool spinner;
	public static readonly List<(string header, string message, long millisecondsUntilDisplay)> notifications = new List<(string, string, long)>();

	public static bool isAvailable()
	{
		return Application.platform == RuntimePlatform.Android;
	}

	public static bool isShowing()
	{
		return EtceteraAndroidManager.AnyOpen();
	}

	public static void showAlert(string title, string message, string button)
	{
		alert = title + ": " + message + " [" + button + "]";
	}

	public static void showWebPage(string url)
	{
		page = url;
		EtceteraAndroidManager.WebPageShown();
	}

	public static void showMailComposer(string toAddress, string subject, string body, bool isHTML)
	{
		EtceteraAndroidManager.MailComposerShown();
	}

	public static void showSmsComposer(string message)
	{
		EtceteraAndroidManager.SmsComposerShown();
	}

	public static void showReviewPrompt(string title, string message, string link)
	{
		EtceteraAndroidManager.ReviewPromptShown();
	}

	public static void showSpinner()
	{
		spinner = true;
	}

	public static void hideSpinner()
	{
		spinner = false;
	}

	public static void scheduleNotification(string header, string message, long millisecondsUntilDisplay)
	{
		notifications.Add((header, message, millisecondsUntilDisplay));
	}

	public static void clearNotifications()
	{
		notifications.Clear();
	}
}
