// Stands in for the Landevo publisher SDK's message receiver (an offer network, native Android). Not rebuilt: the
// answers that LandevoAndroid queues are raised here, one frame later, through the events the real SDK raises.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable CS0067 // events the stand-in never raises, kept for the callers that subscribe to them

public class LandevoAndroidManager : MonoBehaviour
{
	public static event Action<ArrayList> onRedeemEvent;
	public static event Action<bool> userPerformedActionEvent;

	/// <summary>
	/// Answers wait here for the next Update, as the SDK's messages reach Unity a frame after the call.
	/// </summary>
	static readonly Queue<Action> answers = new Queue<Action>();

	/// <summary>
	/// Nothing was ever earned on the offer wall, so the list of redeemed currencies is empty: a balance of zero.
	/// </summary>
	internal static void Redeemed()
	{
		answers.Enqueue(() => { if (onRedeemEvent != null) onRedeemEvent(new ArrayList()); });
	}

	void Update()
	{
		while (answers.Count > 0) answers.Dequeue()();
	}
}
