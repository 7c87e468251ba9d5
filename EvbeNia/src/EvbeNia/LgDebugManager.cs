/*
 * Runs an in-game debug overlay as a single registered manager. HandleDebugLog filters messages by
 * per-channel on/off flags kept in runtimeParams and appends them to a text buffer capped at
 * MAX_LOG_LENGTH characters. DoUpdate opens the window after a held gesture, and DoOnGUI then
 * draws it through WindowUpdate, which shows the log, the channel toggles, the cheat flag and
 * utility buttons. The constructor loads the channel flags and cheat flag from LgCoreRuntimeData,
 * and DoOnApplicationUnloadScene writes them back, so they carry over between scenes.
 */
using UnityEngine;
using EvbeNia.FsmManagement;

namespace EvbeNia
{
	public class LgDebugManager : LgManager {
    const int MAX_LOG_LENGTH = 8000;
		const int WINDOW_PADDING = 50;
		const int WINDOW_SMALL = 450;
		
		/// <summary>
		/// Computed once from Screen.width when the instance is built, so a later change in screen
		/// width does not change the expanded width.
		/// </summary>
		int WINDOW_BIG = Screen.width - WINDOW_PADDING;
		
		const string ParamsVarName = "ParamsSerialization";
		
		int windowWidth = WINDOW_SMALL;
		
		public static bool bDebugOutput = true;
		public static LgDebugManager onlyInstance;
		
		bool bShowDebugMenu;
		Rect LastRect;
		
		string DebugText = string.Empty;
		
		LgParamsArray runtimeParams = new LgParamsArray();
		
		Vector2 MainScrollViewOffset = Vector2.zero;
		Vector2 TextScrollViewOffset = Vector2.zero;
		bool bCheatsEnabled = false;
		
		public LgDebugManager() : base ("LgDebugManager")
		{
			// Keeps onlyInstance pointing at one object; DoDestroy clears it so a new instance can
			// register.
			DebugAssert( onlyInstance == null, "Multiple LgDebugManager instances not supported!" );
			onlyInstance = this;

			// Reads are bracketed by Start and Stop under this manager's name, the same bracket
			// DoOnApplicationUnloadScene uses when it writes.
			LgCoreRuntimeData.Start(GetName());

			runtimeParams.Deserialize(LgCoreRuntimeData.GetString(ParamsVarName, string.Empty));

			LgCoreRuntimeData.Stop();
			
			bCheatsEnabled = runtimeParams.GetParamBool("bCheatsEnabled", false);
		}
		
		public override void DoDestroy()
		{
			onlyInstance = null;
			base.DoDestroy ();
		}
		
		
		public void WindowUpdate( int windowID )
		{
			const float debugMenuButtonHeight = 40;
			GUILayout.Space( 20 );
			
			GUI.skin.verticalScrollbar.fixedWidth = debugMenuButtonHeight;
			GUI.skin.verticalScrollbarThumb.fixedWidth = debugMenuButtonHeight;
			
			// This scroll view stays open until the EndScrollView after the channel grid, so the
			// log panel and the toggles scroll together while the cheat row and Close button stay
			// fixed below.
			MainScrollViewOffset = GUILayout.BeginScrollView( MainScrollViewOffset, false, true );
			GUILayout.BeginVertical("box");
				TextScrollViewOffset = GUILayout.BeginScrollView( TextScrollViewOffset, GUILayout.Height(200) );
					GUILayout.Label( DebugText );
					
						// Adds the label's growth to the inner scroll offset so new lines stay in
						// view; e.g. the label growing from 300 to 320 px moves the offset down by
						// 20.
						if (Event.current.type == EventType.repaint)
	   					 { 
						// Layout uses the element and forces a scroll until it is the last element
							Rect thisRect = GUILayoutUtility.GetLastRect();
				             TextScrollViewOffset.y += thisRect.height - LastRect.height;
					            LastRect = thisRect;
					        }
					
				GUILayout.EndScrollView();
				 
				 
				 GUILayout.BeginHorizontal("box");
					
					string shrinkExpandTxt = "<<Shrink";
					if ( windowWidth == WINDOW_SMALL )
					{
						shrinkExpandTxt = "Expand>>";
					}
				 
					 // Passing -1 as the selection leaves no button held selected, so a case runs
					 // only in the frame a button is clicked and other frames return -1 and match
					 // no case.
					 int toolbarIndex = GUILayout.Toolbar( -1, new string[]{"Clear","Save",shrinkExpandTxt}, GUILayout.Height(debugMenuButtonHeight));
					 switch (toolbarIndex)
					 {
						case 0:		//Clear debug window
							DebugText = string.Empty;
							break;
						case 1:		//Save debug log
							DebugLog("Debug log saving not implemented");
							break;
						case 2:		//Expand/Shrink
							if ( windowWidth == WINDOW_SMALL )
							{
								windowWidth = WINDOW_BIG;
							}
							else
							{
								windowWidth = WINDOW_SMALL;
							}
							break;
					 }
				GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.Space(30);
			
			GUILayout.BeginVertical("box");
				int column = 0;
				GUILayout.BeginHorizontal();
					for ( int i = 0; i < runtimeParams.GetCount(); i++ )
					{
						string key = runtimeParams.GetParamName( i );
						// A channel with no stored flag counts as on, matching the default in
						// HandleDebugLog.
						bool isChecked = runtimeParams.GetParamBool( key, true );
						
						//Reset the button state, so logging chanlels look the same
						GUIStyle currentStyle = new GUIStyle( GUI.skin.button );
						
						if ( isChecked )
						{
							// Checked channels are drawn with the pressed look so on and off are
							// visible at a glance.
							currentStyle.normal = currentStyle.active;	
						}
						
						runtimeParams.SetParamBool( key, GUILayout.Toggle( isChecked, key, currentStyle, GUILayout.Height(debugMenuButtonHeight) ) );
						
						column++;
						// Lays out three toggles per row; seven channels give rows of 3, 3 and 1.
						if ( column == 3 )
						{
							column = 0;
							GUILayout.EndHorizontal();
							GUILayout.BeginHorizontal();
						}
					}
				GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			GUILayout.EndScrollView();
			
			GUILayout.BeginVertical("box");
				GUILayout.BeginHorizontal();
					bCheatsEnabled = GUILayout.Toggle( bCheatsEnabled, "Cheat", "button", GUILayout.Height(debugMenuButtonHeight) );
					
					if ( GUILayout.Button( "Reset Prefs", GUILayout.Height(debugMenuButtonHeight) ) )
					{
						PlayerPrefs.DeleteAll();
						// The flag is set before the failing assert, as the assert message
						// describes.
						LgCore.EngineParams.DontSavePrefsOnExit = true;
						DebugAssert(false, "Forcing crash so current runtime vars are not saved - hit stop in editor.");
					}
					
					if ( GUILayout.Button( "Print Active FSMs", GUILayout.Height(debugMenuButtonHeight) ) )
					{
						LgFsmManager.PrintActiveFsms();
					}
				GUILayout.EndHorizontal();
			GUILayout.EndVertical();
			
				
		    if ( GUILayout.Button( "Close", GUILayout.Height(debugMenuButtonHeight) ) )
		 	{
		 		bShowDebugMenu = false;
		 	}
		}
		
		
		public void HandleDebugLog(string message, string channel)
		{

			bool allowChannel = true;
			
			// Unknown channels are allowed, so a new channel shows up in the log before it gets a
			// toggle.
			if ( runtimeParams != null )
			{
				allowChannel = runtimeParams.GetParamBool( channel, true );
			}

			if ( LgCore.EngineParams.ShowDebugOutput && allowChannel )
			{
				DebugText += "[" + channel + "] " + message;
				// Trims from the front, keeping the newest text; the newline is added after
				// trimming, so an 8010-character buffer becomes 8000 characters plus the newline.
				if (DebugText.Length > MAX_LOG_LENGTH)
				{
					DebugText = DebugText.Substring(DebugText.Length - MAX_LOG_LENGTH);
				}
				DebugText += "\n";
			}

		}
		
		public void HandleDebugLogWarning(string message)
		{
			HandleDebugLog(message, "WARNING");
		}
			
		public void HandleDebugLogError(string message)
		{
			//Log as normal
			HandleDebugLog(message, "ERROR");
			
			//Stop the game
			Debug.Break();
		}
		
		public static bool IsCheatsEnabled()
		{
			// Needs a live instance, since onlyInstance is null before construction and after
			// DoDestroy.
			return onlyInstance.bCheatsEnabled;
		}
		
		static Vector2 LastValidTouch;
		float debugTouchStart;
		
		public override void DoUpdate()
		{
			// Touch and mouse positions count from the bottom-left, so the gesture is two fingers
			// along the bottom edge on mobile or the right button held in the bottom-left 30 by 30
			// px on other platforms.
			bool tap = (LgCore.isMobile() && Input.touchCount == 2 && Input.touches[0].position.y < 70 && Input.touches[1].position.y < 70 );
			bool mouse = (!LgCore.isMobile() && Input.GetMouseButton(1) && Input.mousePosition.x < 30 && Input.mousePosition.y < 30);
				
			if (  tap || mouse )
			{
			}
			else
			{
				// The start time is reset in every frame without the gesture, so the check below
				// passes only after more than 3 seconds of holding it without a break.
				debugTouchStart = Time.realtimeSinceStartup;
			}
			
			if ( Time.realtimeSinceStartup - debugTouchStart > 3.0f)
			{
				// This is the only place the menu opens; the Close button in WindowUpdate hides
				// it.
				bShowDebugMenu = true;	
			}
			
		}
		
		public override void DoOnGUI()
		{
			if ( bShowDebugMenu )
			{										
				// The window is inset by WINDOW_PADDING on the left and top and stretches to
				// WINDOW_PADDING above the bottom, with its width switched by the Expand and
				// Shrink button.
				Rect windowRect = new Rect( WINDOW_PADDING, WINDOW_PADDING, windowWidth, Screen.height - (WINDOW_PADDING * 2) );
				
				windowRect = GUILayout.Window( 0, windowRect, WindowUpdate, "EvbeNia Debug Menu" );
			}
		}
		
		
		public override void DoOnApplicationUnloadScene()
		{	
			LgCoreRuntimeData.Start(GetName());
			
			// The cheat flag is stored among the channel params because the constructor reads it
			// back from them.
			runtimeParams.SetParamBool("bCheatsEnabled", bCheatsEnabled);
			
			LgCoreRuntimeData.SetString(ParamsVarName, runtimeParams.Serialize());
			LgCoreRuntimeData.Stop();
			
			
		}
		
	}
}
