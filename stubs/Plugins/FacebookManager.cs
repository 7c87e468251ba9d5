// Stands in for the Facebook plugin's message receiver (native Android). Sign-in is not rebuilt: the answers that
// AndroidFacebookBinding and Facebook queue are raised here, one frame later, through the events the real plugin raises.
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable CS0067 // events the stand-in never raises, kept for the callers that subscribe to them

public class FacebookManager : MonoBehaviour
{
	public static event Action loginSucceededEvent;
	public static event Action<string> loginFailedEvent;
	public static event Action loggedOutEvent;
	public static event Action<DateTime> accessTokenExtendedEvent;
	public static event Action failedToExtendTokenEvent;
	public static event Action sessionInvalidatedEvent;
	public static event Action dialogCompletedEvent;
	public static event Action<string> dialogCompletedWithUrlEvent;
	public static event Action dialogDidNotCompleteEvent;
	public static event Action<string> dialogFailedEvent;
	public static event Action<object> customRequestReceivedEvent;
	public static event Action<string> customRequestFailedEvent;

	/// <summary>
	/// Answers wait here for the next Update, as the plugin's messages reach Unity a frame after the call.
	/// </summary>
	static readonly Queue<Action> answers = new Queue<Action>();

	internal static void Answer(Action answer)
	{
		answers.Enqueue(answer);
	}

	internal static void LoginFailed()
	{
		Answer(() => { if (loginFailedEvent != null) loginFailedEvent("Facebook is not available"); });
	}

	internal static void DialogFailed()
	{
		Answer(() => { if (dialogFailedEvent != null) dialogFailedEvent("Facebook is not available"); });
	}

	internal static void FailedToExtendToken()
	{
		Answer(() => { if (failedToExtendTokenEvent != null) failedToExtendTokenEvent(); });
	}

	void Update()
	{
		while (answers.Count > 0) answers.Dequeue()();
	}
}
