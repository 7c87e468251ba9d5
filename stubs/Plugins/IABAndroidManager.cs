// Stands in for the Google Play billing plugin's message receiver (native Android). Billing is not rebuilt: the
// answers that IABAndroid queues are raised here, one frame later, through the events the real plugin raises.
using System;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable CS0067 // events the stand-in never raises, kept for the callers that subscribe to them

public class IABAndroidManager : MonoBehaviour
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSignatureVerifiedEvent;
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchaseRefundedEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action transactionsRestoredEvent;
	public static event Action<string> transactionRestoreFailedEvent;

	/// <summary>
	/// Answers wait here for the next Update, as the plugin's messages reach Unity a frame after the call.
	/// </summary>
	static readonly Queue<Action> answers = new Queue<Action>();

	internal static void BillingSupported()
	{
		answers.Enqueue(() => { if (billingSupportedEvent != null) billingSupportedEvent(true); });
	}

	internal static void PurchaseAnswered(string productId, bool paid)
	{
		answers.Enqueue(() =>
		{
			if (paid) { if (purchaseSucceededEvent != null) purchaseSucceededEvent(productId); }
			else if (purchaseCancelledEvent != null) purchaseCancelledEvent(productId);
		});
	}

	void Update()
	{
		while (answers.Count > 0) answers.Dequeue()();
	}
}
