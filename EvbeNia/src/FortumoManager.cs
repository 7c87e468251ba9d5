/*
 * Turns Fortumo callback messages, each carrying one string argument, into static C# events that
 * other code subscribes to. Awake renames the object and keeps it across scene loads; each handler
 * logs, then raises its event only when a subscriber exists.
 */
using UnityEngine;
using System;

using EvbeNia;

public class FortumoManager : MonoBehaviour
{
	public static event Action<string> purchaseSucceededEvent;
	public static event Action<string> purchaseCancelledEvent;
	public static event Action<string> purchasePendingEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<bool> initializedEvent;


	private void Awake()
	{
		// Sets the object's name to "FortumoManager", or to a subclass's type name.
		gameObject.name = GetType().ToString();
		DontDestroyOnLoad( this );
	}


    public void initialized(string success)
    {
		LgBaseClass.DebugLog( "In initialize: " + success );
		// Only the exact string "1" becomes true; any other value, null included, gives false.
		if( initializedEvent != null ) initializedEvent( success == "1" ? true : false );
    }


    public void purchaseSucceeded(string productId)
    {
        LgBaseClass.DebugLog("In purchaseSucceeded");
		if( purchaseSucceededEvent != null ) purchaseSucceededEvent( productId );
    }


    public void purchaseCancelled(string productId)
    {
        LgBaseClass.DebugLog("In purchaseCancelled");
		if( purchaseCancelledEvent != null ) purchaseCancelledEvent( productId );
	}


	public void purchasePending( string productId )
	{
		LgBaseClass.DebugLog( "In purchasePending" );
		if( purchasePendingEvent != null ) purchasePendingEvent( productId );
	}


    public void purchaseFailed(string productId)
    {
        LgBaseClass.DebugLog("In purchaseFailed");
		if( purchaseFailedEvent != null ) purchaseFailedEvent( productId );
	}
}
