/*
 * Relays each incoming message string to every listener in the inherited eventListeners list. A
 * single instance is published through the static onlyInstance field, set on construction and
 * cleared on destroy.
 */
using EvbeNia;
using EvbeNia.DeviceCommunication;
using EvbeNia.DataManagement;
using EvbeNia.FileIO;
using EvbeNia.InternetCommunication;
using EvbeNia.FsmManagement;

namespace EvbeNia.DeviceCommunication
{
	/// <summary>
	/// 
	/// responsible for:
	/// 
	/// * sending messages on to all registered message handlers
	/// 
	/// </summary>
	public class LgMessageHandler : LgManager, IMessageHandler
	{
		/// <summary>
		/// Set by the constructor, which asserts that none exists yet. Cleared in DoDestroy.
		/// </summary>
		public static LgMessageHandler onlyInstance = null;
		
		public LgMessageHandler() : base("LgMessageHandler")
		{
			LgBaseClass.DebugAssert(onlyInstance == null,
				"Multiple LgMessageHandler instances not supported!");
			
			onlyInstance = this;
			
		}
		
		public static bool debugOutput = true;
	
		public override void DoDestroy()
		{
			onlyInstance = null;
			base.DoDestroy();
		}
		
		#region Interfaces
		
		public void DoMessageEvent(string message)
		{
			object[] listeners = eventListeners.GetElementArray();
			for (int i = 0; i < listeners.Length; ++i)
			{
				// The cast throws InvalidCastException if any registered listener does not
				// implement IMessageHandler.
				IMessageHandler iMessageHandler = (IMessageHandler)listeners[i];
				iMessageHandler.DoMessageEvent(message);
			}
		}
		#endregion	
		
	}
}
