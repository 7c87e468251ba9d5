using System;

namespace EvbeNia
{
	/// <summary>
	/// Engine settings handed to LgCore.Create (the game fills them in BaLgCoreLoader.CreateParams);
	/// fields it leaves unset keep the defaults below.
	/// </summary>
	public class EvbeNiaParams
	{
		public enum BillingPortals
		{
			Google,
			Amazon,
			Apple,
			Fortumo,
		}
		
		public enum DistributionPortals
		{
			Google,
			Amazon,
			Apple,
		}
		
		// service managers LgCore.Create builds
		public bool UseLgSocialNetworking;
		public bool UseLgLandevoPublisherManager;
		public bool UseLgEtcetera;
		public bool UseLgPurchaseManager;
		
		public string GooglePlayPublicKey;
		public BillingPortals BillingPortal;
		public DistributionPortals DistributionPortal;
		public string MixPanelAppId;
		public string buildDate;
		public string GameVersion;
		public string ServerMessageURL;
		
		public int LandevoPublisherAppId;
		public string LandevoPublisherId;
		public string LandevoPublisherPackageName;
		public string LandevoPublisherDisplayName;
		public int LandevoAppId;
		public int LandevoPubId;
		
		public string AppleUrl;
		public string FacebookAppId;
		
		/// <summary>
		/// Class name of the persistent FSM that LgCore.Create builds and starts.
		/// </summary>
		public string persistentFsmName;
		/// <summary>
		/// Save versions, oldest first; the last one is current.
		/// </summary>
		public string[] runtimeVarsVersionArray;
		public string[] runtimeVarsIgnoreBranches = new string[0];
		/// <summary>
		/// PlayerPrefs key of the saved runtime vars.
		/// </summary>
		public string runtimeVarsName = "LgRuntimeVars";
		
		/// <summary>
		/// Seconds before a web request counts as failed.
		/// </summary>
		public float NET_HTTP_TIMEOUT = 30.0f;
		public int MAX_AUDIO_SFX_CHANNELS = 8;
		/// <summary>
		/// The menu and battle mixes play four tracks at once, with a fifth on top.
		/// </summary>
		public int MAX_AUDIO_MUSIC_CHANNELS = 5;
		
		/// <summary>
		/// Whether logs go into the debug window.
		/// </summary>
		public bool ShowDebugOutput = true;
		/// <summary>
		/// Set to keep the runtime vars from being saved on scene change and quit.
		/// </summary>
		public bool DontSavePrefsOnExit = false;
		
		/// <summary>
		/// An outside address or other setting: the environment variable name when it is set,
		/// otherwise defaultValue.
		/// </summary>
		public static string Setting(string name, string defaultValue)
		{
			return Environment.GetEnvironmentVariable(name) ?? defaultValue;
		}
	}
}
