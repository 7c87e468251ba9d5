// Stands in for the Etcetera plugin's message receiver (native Android). The pages, composers and review prompts that
// EtceteraAndroid opens stay open here until the player closes them on the next frame, when their closed event is
// raised.
using System;
using System.Collections.Generic;
using UnityEngine;

public class EtceteraAndroidManager : MonoBehaviour
{
	public static event Action webPageClosedEvent;
	public static event Action mailComposerClosedEvent;
	public static event Action smsComposerClosedEvent;
	public static event Action reviewPromptClosedEvent;

	/// <summary>
	/// Closings wait here, with the time of the frame the screen opened in, for the Update of a later frame.
	/// </summary>
	static readonly Queue<KeyValuePair<float, Action>> closings = new Queue<KeyValuePair<float, Action>>();

	static void Shown(Action closed)
	{
		closings.Enqueue(new KeyValuePair<float, Action>(Time.time, closed));
	}

	/// <summary>
	/// Whether a page, composer or review prompt is open: its closing has not been raised yet.
	/// </summary>
	internal static bool AnyOpen()
	{
		return closings.Count > 0;
	}

	internal static void WebPageShown()
	{
		Shown(() => { if (webPageClosedEvent != null) webPageClosedEvent(); });
	}

	internal static void MailComposerShown()
	{
		Shown(() => { if (mailComposerClosedEvent != null) mailComposerClosedEvent(); });
	}

	internal static void SmsComposerShown()
	{
		Shown(() => { if (smsComposerClosedEvent != null) smsComposerClosedEvent(); });
	}

	internal static void ReviewPromptShown()
	{
		Shown(() => { if (reviewPromptClosedEvent != null) reviewPromptClosedEvent(); });
	}

	void Update()
	{
		while (closings.Count > 0 && closings.Peek().Key < Time.time) closings.Dequeue().Value();
	}
}
