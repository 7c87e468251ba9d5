/*
 * Forwards Fortumo setup and purchase calls to an Android Java plugin, whose instance the static
 * constructor fetches once; other platforms skip every call.
 */
using UnityEngine;
using EvbeNia;

public class FortumoBinding
{
	private static AndroidJavaObject _plugin;

	static FortumoBinding()
	{
		if( Application.platform != RuntimePlatform.Android )
			return;

		using( var pluginClass = new AndroidJavaClass( "com.Leviathan.Fortumo.LgFortumoPlugin" ) )
		{
			_plugin = pluginClass.CallStatic<AndroidJavaObject>( "instance" );
		}
	}


	public static void init( string serviceId, string appSecret )
	{
		// _plugin stays null off Android, so this check must come before the call.
		if( Application.platform != RuntimePlatform.Android )
			return;

		_plugin.Call( "init", serviceId, appSecret );
	}

	public static void purchaseProduct( string productId )
	{
		if( Application.platform != RuntimePlatform.Android )
			return;

		_plugin.Call( "purchaseProduct", productId);
	}
}
