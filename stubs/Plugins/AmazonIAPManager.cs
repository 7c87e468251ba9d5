// Stands in for the Amazon Appstore billing plugin's message receiver (native Android). Billing is not rebuilt: the
// answers that AmazonIAP queues are raised here, one frame later, through the events the real plugin raises.
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable CS0067 // events the stand-in never raises, kept for the callers that subscribe to them

public class AmazonIAPManager : MonoBehaviour
{
	public static event Action itemDataRequestFailedEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action purchaseFailedEvent;
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<string> onGetUserIdResponseEvent;

	/// <summary>
	/// Answers wait here for the next Update, as the plugin's messages reach Unity a frame after the call.
	/// </summary>
	static readonly Queue<Action> answers = new Queue<Action>();

	/// <summary>
	/// No catalogue stands behind the stand-in, so every sku is reported unavailable.
	/// </summary>
	internal static void ItemDataAnswered(string[] skus)
	{
		answers.Enqueue(() =>
		{
			if (itemDataRequestFinishedEvent != null) itemDataRequestFinishedEvent(new List<string>(skus), new List<AmazonItem>());
		});
	}

	internal static void PurchaseFailed()
	{
		answers.Enqueue(() => { if (purchaseFailedEvent != null) purchaseFailedEvent(); });
	}

	void Update()
	{
		while (answers.Count > 0) answers.Dequeue()();
	}
}
