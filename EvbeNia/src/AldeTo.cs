/*
 * Forwards Unity game calls to a single Java object on Android, covering setup, offer walls,
 * toasts, connectivity, purchases, analytics events, user prompts and key-value preferences. A
 * static constructor fetches the Java instance once. Every public method then passes its
 * arguments, by method name, through that shared object and returns the Java result where a return
 * type is given. No state lives on the C# side beyond that one reference.
 */
using UnityEngine;
using EvbeNia;

public class AldeTo
{
    /// <summary>
    /// Shared Java instance used by every method; it is set once by the static constructor and is
    /// not released in this class.
    /// </summary>
    static AndroidJavaObject _AldeTo = null;
		
    // Constructor
    static AldeTo()
    {
        EvdeRix.DebugLog("Statically initialized constructor and class");
        // The temporary object serves only to call the static instance method and is disposed at
        // the end of the block, while the returned reference stays in the field.
        using (AndroidJavaObject JavaClass = new AndroidJavaObject("AltaNo.AldeTo"))
        {
            _AldeTo = JavaClass.CallStatic<AndroidJavaObject>("instance");	
        }
    }
		
    public static void Init()
    {
        EvdeRix.DebugLog("Calling Native Init");
        // Native method names are matched as strings at run time, so renaming one on the Java side
        // breaks the call without a compile error.
        _AldeTo.Call("init");
    }

    public static void InitMixPanel(string mixPanelAppKey)
    {
        _AldeTo.Call("initMixPanel", mixPanelAppKey);
    }

    public static void InitLandevoPublisher(string appId, string appName)
    {
        _AldeTo.Call("initLandevoPublisher", appId, appName);
    }
	
    public static void ShowOfferWall()
    {
        _AldeTo.Call("showOfferWall");
    }
    public static void ShowFeaturedOffer()
    {
        _AldeTo.Call("showFeaturedOffer");
    }
    public static void DisplayToast(string text)
    {
        _AldeTo.Call("displayToast", text);
    }
    public static bool GetIsOnline()
    {
        // Call<T> builds the Java signature from the C# type given here, so bool, string, float,
        // int and long must match the Java method's return type.
        return _AldeTo.Call<bool>("getIsOnline");
    }

    public static void GetMemoryData()
    {
        _AldeTo.Call("getMemoryData");
    }
	
    public static void PromptUser(bool promptFortumo, bool promptIAB, bool promptFacebook, bool promptRate, bool promptAdvert)
    {
        // The five flags are passed by position, so their order must match the Java signature.
        _AldeTo.Call("promptUser", promptFortumo, promptIAB, promptFacebook, promptRate, promptAdvert);
    }
	
    public static void ClearPriorResponse()
    {
        _AldeTo.Call("clearFreemiumResponse");
    }

    public static void InitIABPlugin()
    {
        _AldeTo.Call("initIABPlugin");
    }
	
    public static void PurchaseProduct(string productID)
    {
        _AldeTo.Call("purchaseProduct", productID);
    }
	
    public static void FortumoMakePayment()
    {
        EvdeRix.DebugLog("Calling FortumoMakePayment");
        _AldeTo.Call("makePayment");
    }
		
    public static void AssignPrefsValues(string paymentStatus,string responseReceived)
    {
        EvdeRix.DebugLog("Calling AssignPrefsValues");
        _AldeTo.Call("assignPrefsValues",paymentStatus,responseReceived);
    }
    public static void AssignMixpanelString(string paymentOk, string paymentCancel, string paymentPrompted, string ratingOpted, string facebookOpted, string advertOpted, string freemiumPrompted)
    {
        EvdeRix.DebugLog("Calling AssignMixpanelString");
        // All seven arguments are strings, so swapping two would still match the signature and go
        // unnoticed.
        _AldeTo.Call("assignMixpanelString",paymentOk, paymentCancel,  paymentPrompted,  ratingOpted,  facebookOpted,  advertOpted, freemiumPrompted);
    }
    public static void TrackMixPanelEvent(string eventName)
    {
        EvdeRix.DebugLog("Calling TrackMixPanelEvent.");
        // An explicit object array behaves the same as the params form used elsewhere.
        _AldeTo.Call("trackMixPanelEvent", new object[] { eventName });
    }
    public static void TrackMixPanelEventWithProperties(string eventName, string[] properties)
    {
        EvdeRix.DebugLog("Calling TrackMixPanelEventWithProperties.");
        // The string array is one element of the argument array, so Java receives it as a single
        // array argument, not spread into separate strings.
        _AldeTo.Call("trackMixPanelEventWithProperties", new object[] { eventName, properties });
    }

    public static void RegisterSuperProperty(string properties)
    {
        EvdeRix.DebugLog("Calling RegisterSuperProperty.");
        _AldeTo.Call("registerSuperProperty", new object[] { properties });
    }

    public static bool GetReceivedResponse()
    {
        EvdeRix.DebugLog("Calling Native getReceivedResponse");
        return _AldeTo.Call<bool>("getReceivedResponse");
    }
    public static void SendUserToRateApp()
    {
        EvdeRix.DebugLog("Send User to Rate App");
        _AldeTo.Call("triggerRateActivity");
    }
    public static void AssignMarketRatingString(string appMarketURL)
    {
        EvdeRix.DebugLog("Calling AssignMarketRatingString");
        _AldeTo.Call("assignMarketRatingString", appMarketURL);
    }
    public static void SendUserToFB()
    {
        EvdeRix.DebugLog("Send User to Facebook");
        _AldeTo.Call("triggerFacebookActivity");
    }
    public static void AssignFBString(string fbURL)
    {
        EvdeRix.DebugLog("Calling AssignFacebookString");
        _AldeTo.Call("assignFBString", fbURL);
    }
    public static void SendUserToAdvert()
    {
        EvdeRix.DebugLog("Send User to Advert");
        _AldeTo.Call("triggerAdvertActivity");
    }
    public static void AssignAdvertString(string adURL)
    {
        EvdeRix.DebugLog("Calling AssignAdvertString");
        _AldeTo.Call("assignAdvertString", adURL);
    }
	
    public static bool GetIsLegitCopy()
    {
        return _AldeTo.Call<bool>("getIsLegitCopy");
    }
	
    /// <summary>
    /// Preference reads and writes go through the Java object, not Unity's PlayerPrefs.
    /// </summary>
    public static string getStringPrefs(string key)
    {
        return _AldeTo.Call<string>("getStringPrefs", key);
    }
	
    public static bool getBoolPrefs(string key)
    {
        return _AldeTo.Call<bool>("getBoolPrefs", key);
    }
	
    public static float getFloatPrefs(string key)
    {
        return _AldeTo.Call<float>("getFloatPrefs", key);
    }
	
    public static int getIntPrefs(string key)
    {
        return _AldeTo.Call<int>("getIntPrefs", key);
    }
	
    public static long getLongPrefs(string key)
    {
        return _AldeTo.Call<long>("getLongPrefs", key);
    }
		
    public static void setStringPrefs(string key, string value)
    {
        _AldeTo.Call("setStringPrefs", key, value);
    }
	
    public static void setBoolPrefs(string key, bool value)
    {
        _AldeTo.Call("setBoolPrefs", key, value);
    }
	
    public static void setFloatPrefs(string key, float value)
    {
        _AldeTo.Call("setFloatPrefs", key, value);
    }
	
    public static void setIntPrefs(string key, int value)
    {
        _AldeTo.Call("setIntPrefs", key, value);
    }
	
    public static void setLongPrefs(string key, long value)
    {
        _AldeTo.Call("setLongPrefs", key, value);
    }
}
