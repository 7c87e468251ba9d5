/*
 * Runs an in-game debug screen as a state machine whose states each back one tab of an iGUI tab
 * panel. The outer machine builds all ten state objects once in its constructor, registers with
 * the FSM and GUI managers in Start, and swaps to the state whose index matches the panel's active
 * tab whenever the tab changes. Each state adds itself as a GUI listener on entry and removes
 * itself on exit, so click events go to whichever state is current. Clicks either leave the screen
 * through a shared exit-button test or edit game data through BaData* records, which the states
 * open with Start, change, and close with Stop.
 */
using UnityEngine;
using System;
using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.DataManagement;
using EvbeNia.UI;
using EvbeNia.LGJSON;

using iGUI;

/// <summary>
/// Routes GUI events to whichever state SwapState last made current, and also reacts to tab changes
/// itself.
/// </summary>
public class BaDebugScreenFsm : LgFsm
{
  /// <summary>
  /// Assigned in the constructor, so it refers to the most recently constructed instance.
  /// </summary>
  public static BaDebugScreenFsm onlyInstance;

  /// <summary>
  /// One object per tab, created once and reused, so any field a state keeps (such as the stage
  /// list's built flag) survives tab switches for the life of this machine.
  /// </summary>
  private RuntimeState runtimeState;
  private GameParamsState gameParamsState;
  private TestsState testsState;
  private MiscSettingsState miscSettingsState;
  private PlayerParameterState playerParameterState;
  private PowerupState powerupState;
  private IABStoreState iabStoreState;
  private UpgradesState upgradesState;
  private ConsumablesState consumablesState;
  private JumpToStageState jumpToLevelState;

  /// <summary>
  /// Every state receives this machine as its parent and casts it back to BaDebugScreenFsm to reach
  /// the private state fields and TestExitButton.
  /// </summary>
  public BaDebugScreenFsm() : base("BaDebugScreenFsm")
  {
    onlyInstance = this;

    runtimeState       = new RuntimeState(this);
    gameParamsState    = new GameParamsState(this);
    testsState         = new TestsState(this);
    miscSettingsState  = new MiscSettingsState(this);
    playerParameterState = new PlayerParameterState(this);
    powerupState = new PowerupState( this );
    iabStoreState = new IABStoreState(this);
    upgradesState = new UpgradesState(this);
    consumablesState = new ConsumablesState( this );
    jumpToLevelState = new JumpToStageState(this);
  }

  /// <summary>
  /// The GUI manager is initialised before the "Tab Panel" lookup below, which depends on it.
  /// </summary>
  public override void Start()
  {
    //-- delegate management
    LgFsmManager.onlyInstance.AddListener(this);

    //-- GUI manager set up
    LgiGUIManager.Init();
    // Tab 9 is selected to match the SwapState(jumpToLevelState) call below, so the visible tab
    // and the active state agree when the screen opens.
    LgiGUIManager.GetElement<iGUITabPanel>("Tab Panel").activePanel = 9;
    LgiGUIManager.onlyInstance.AddListener(this);

    SwapState(jumpToLevelState);
  }

  //---------------------------------------
  public override void Stop()
  {
    // Undoes the GUI listener registration made in Start.
    LgiGUIManager.onlyInstance.RemoveListener(this);
  }

  //---------------------------------------
  // Events dispatched from the GUI manager
  //---------------------------------------

  //=========================================================
  public override bool iGUITabChangeEvent(iGUIElement caller)
  {
    // Maps the active tab index to a state: 0 runtime, 1 game params, 2 tests, 3 misc settings, 4
    // player parameters, 5 powerups, 6 store, 7 upgrades, 8 consumables, 9 jump to stage. An index
    // outside 0 to 9 matches no case and leaves the current state in place.
    switch (LgiGUIManager.GetElement<iGUITabPanel>("Tab Panel").activePanel)
    {
      case 0:
        SwapState(runtimeState);
        break;

      case 1:
        SwapState(gameParamsState);
        break;
      
      case 2:
        SwapState(testsState);
        break;

      case 3:
        SwapState(miscSettingsState);
        break;

      case 4:
        SwapState(playerParameterState);
        break;

      case 5:
        SwapState( powerupState );
        break;

      case 6:
        SwapState( iabStoreState );
        break;

      case 7:
        SwapState( upgradesState );
        break;

      case 8:
        SwapState( consumablesState );
        break;

      case 9:
        SwapState( jumpToLevelState );
        break;
    }//switch

    return false;
  }//TabChangeEvent

  //-------------------------------
  public bool TestExitButton(iGUIElement caller)
  {
    // Matching is by substring, so any element whose name contains "BackToGame" loads the
    // "TitleScreen" scene and returns true. Every state calls this first in its click handler and
    // uses the result as its fallback return value.
    if (caller.name.Contains("BackToGame"))
    {
      LgCore.LoadLevel("TitleScreen");
      return true;
    }//test for resume game

    return false;
  }//TestExitButton

  //-----------------------------------
  // Put all the persistent delegates here -- don't worry about using the shared GUI AddListener.
  public abstract class DebugState : LgFsmState
  {
    /// <summary>
    /// Private to this base, which is why each derived state sets its own protected mainFsm from
    /// the same parent.
    /// </summary>
    private BaDebugScreenFsm mainFsm;
 
    public DebugState(LgFsm parent) : base(parent)
    {
      mainFsm = (BaDebugScreenFsm)parent;
    }

    public override bool iGUITabChangeEvent(iGUIElement caller)
    {
      bool retVal = false;

      // Tab changes are also checked against the exit button, so a tab element whose name contains
      // "BackToGame" leaves the screen.
      retVal = mainFsm.TestExitButton(caller);
      // Maps only tabs 0 to 3. When this override handles the event, selecting tabs 4 to 9 keeps
      // the current state, and the method returns the exit-button result.
      switch (LgiGUIManager.GetElement<iGUITabPanel>("Tab Panel").activePanel)
      {
        case 0:
          mainFsm.SwapState(mainFsm.runtimeState);
          break;

        case 1:
          mainFsm.SwapState(mainFsm.gameParamsState);
          break;
        
        case 2:
          mainFsm.SwapState(mainFsm.testsState);
          break;

        case 3:
          mainFsm.SwapState(mainFsm.miscSettingsState);
          break;
      }//switch

      return retVal;
    }//TabChangeEvent
  }//DebugState

  //-------------------------
  public class RuntimeState : DebugState
  {
    protected BaDebugScreenFsm mainFsm;

    private iGUITextarea debugOut;
    private bool runtimeReset;

    public RuntimeState(LgFsm parent) : base(parent)
    {
      mainFsm = (BaDebugScreenFsm)parent;
    }

    //-------------------------------------------------------
    public override void DoUpdate()
    {
    }

    //-------------------------------------------------------
    public override void EnterState()
    {
      // Registers this state rather than the machine, so this state's click handler receives
      // events while it is current. ExitState removes the registration, so the handler stops
      // receiving events once another tab is chosen.
      LgiGUIManager.onlyInstance.AddListener(this);

      // Looked up again on every entry. Every click case writes to it, so it must be set before
      // clicks arrive; the listener added above only starts delivering after this method returns.
      debugOut = LgiGUIManager.GetElement<iGUITextarea>("DebugOut");

      // Cleared on every entry and set only by the ResetRuntime case.
      runtimeReset = false;

      LgBaseClass.DebugLog("LOADED: RuntimeState");
    }//EnterState

    //-------------------------------------------------------
    public override void ExitState()
    {
      LgiGUIManager.onlyInstance.RemoveListener(this);
    }//ExitState

    //-------------------------------------------------------
    public override bool iGUIClickEvent(iGUIElement caller)
    {
      bool retVal = false;

      // Holds the exit-button result, which is returned only when no case returns first.
      retVal = mainFsm.TestExitButton(caller);
      // Matched cases return true directly. Only unmatched names reach the default, which writes a
      // "no case" message. A "BackToGame" click therefore both loads the title screen and writes
      // that message.
      switch (caller.name)
      {
        case "SerializeRuntime":
          debugOut.value = LgRuntimeVars.SerializeRuntime();
          return true;

        case "CheckVersion":
          debugOut.value = LgRuntimeVars.GetCurrentVersion();
          return true;

        case "ResetRuntime":
          // Player preferences are deleted before the runtime tree is reset. The fresh tree is
          // then serialized into the text area, so the result of the reset is visible at once.
          PlayerPrefs.DeleteAll();

          LgRuntimeVars.ResetRuntimeTree();
          debugOut.value = LgRuntimeVars.SerializeRuntime();

          runtimeReset = true;

          return true;

        case "SaveRuntime":
          LgRuntimeVars.SaveRuntimeTree();
          debugOut.value = "Saved Runtime Successfully.";
          return true;

        case "2-OnlineFlag":
          // Each click flips the shared online flag, so two clicks restore the original value.
          BaStaticArgs.Online = !BaStaticArgs.Online;
          return true;

        default:
          debugOut.value = "Do not have a case for the button: " + caller.name;
          break;
      }//switch

      return retVal;
    }//iGUIClickEvent
  }//RuntimeState

  //-------------------------
  public class UpgradesState : DebugState
  {
    protected BaDebugScreenFsm mainFsm;
    private iGUITextarea debugOut;
    public UpgradesState(LgFsm parent) : base( parent )
    {
      mainFsm = (BaDebugScreenFsm)parent;
    }

    //-------------------------------------------------------
    public override void DoUpdate()
    {
    }

    //-------------------------------------------------------
    public override void EnterState()
    {
      LgiGUIManager.onlyInstance.AddListener(this);
      debugOut = LgiGUIManager.GetElement<iGUITextarea>( "UpgradesDebugOut" );
      LgBaseClass.DebugLog("LOADED: UpgradesState");
    }//EnterState

    //-------------------------------------------------------
    public override void ExitState()
    {
      LgiGUIManager.onlyInstance.RemoveListener(this);
    }//ExitState

    //-------------------------------------------------------
    public override bool iGUIClickEvent(iGUIElement caller)
    {
      bool retVal = false;

      retVal = mainFsm.TestExitButton(caller);
      switch( caller.name )
      {
        case "UnlockAllUpgrades":
          // Visits each upgrade record by index from 0 to GetObjectCount()-1, opening it, setting
          // BuildPhase to BUILT, and closing it before moving to the next. With a count of zero
          // the loop does nothing, but the message below is still written.
          for (int i = 0; i < BaDataUpgrade.GetObjectCount(); i++)
          {
            BaDataUpgrade.Start( i );
            BaDataUpgrade.BuildPhase = BaDataUpgrade.BUILT;
            BaDataUpgrade.Stop();
          }
          debugOut.value = "Unlocked all upgrades";
          return true;
          

        default:
          LgBaseClass.DebugLogWarning( "Could not find a case in UpgradesState for: " + caller.name );
          break;
      }
      
      return retVal;
    }//iGUIClickEvent
  }//UpgradesState


  //-------------------------
  public class ConsumablesState : DebugState
  {
    protected BaDebugScreenFsm mainFsm;
    private iGUITextarea debugOut;
    public ConsumablesState( LgFsm parent) : base(parent)
    {
      mainFsm = (BaDebugScreenFsm)parent;
    }

    //-------------------------------------------------------
    public override void EnterState()
    {
      LgiGUIManager.onlyInstance.AddListener(this);
      debugOut = LgiGUIManager.GetElement<iGUITextarea>( "ConsumablesDebugOut" );
      LgBaseClass.DebugLog("LOADED: ConsumablesState");
    }//EnterState

    //-------------------------------------------------------
    public override void ExitState()
    {
      LgiGUIManager.onlyInstance.RemoveListener(this);
    }//ExitState

    //-------------------------------------------------------
    public override bool iGUIClickEvent(iGUIElement caller)
    {
      bool retVal = false;

      retVal = mainFsm.TestExitButton(caller);
      switch( caller.name )
      {
        case "SetConsumables":
          // Overwrites every consumable count with 99 whatever its current value; for example,
          // counts of 3 and 150 both become 99.
          for ( int i = 0; i < BaDataConsumables.GetObjectCount(); i++ )
          {
            BaDataConsumables.Start( i );
            BaDataConsumables.Count = 99;
            BaDataConsumables.Stop();
          }//set quantity on all consumables to 99
        	debugOut.value = "Set all consumables count to 99";
        	return true;

        default:
          LgBaseClass.DebugLogWarning( "Could not find a case in ConsumablesState for: " + caller.name );
          break;
      }
      
      return retVal;
    }//iGUIClickEvent
  }//ConsumablesState
  //--------------------------
  public class GameParamsState : DebugState
  {
    protected BaDebugScreenFsm mainFsm;

    public GameParamsState(LgFsm parent) : base(parent)
    {
      mainFsm = (BaDebugScreenFsm)parent;
    }
    //-------------------------------------------------
    private void getParameters()
    {
      string gameParamString = string.Empty;

      //-- map our desired gui element
      iGUITextarea customizeOut = LgiGUIManager.GetElement<iGUITextarea>("ParamString");
      customizeOut.value = gameParamString;

    }//getParameters


    //-------------------------------------------------------
    public override void DoUpdate()
    {
    }

    //-------------------------------------------------------
    public override void EnterState()
    {
      LgBaseClass.DebugLog("Enter Game Params");
      LgiGUIManager.onlyInstance.AddListener(this);
    }//EnterState

    //-------------------------------------------------------
    public override void ExitState()
    {
      LgiGUIManager.onlyInstance.RemoveListener(this);
    }//ExitState

    //-------------------------------------------------------
    public override bool iGUIClickEvent(iGUIElement caller)
    {
      bool retVal = false;

      retVal = mainFsm.TestExitButton(caller);
      // Matching is by substring, so any element whose name contains "GetParams" triggers the
      // refresh and returns true.
      if (caller.name.Contains("GetParams"))
      {
        getParameters();
        return true;
      }
      
      return retVal;
    }//iGUIClickEvent
  }//GameParamsState
  
  //-------------------------
  public class JumpToStageState : DebugState
  {
    protected BaDebugScreenFsm mainFsm;

    public JumpToStageState(LgFsm parent) : base(parent)
    {
      mainFsm = (BaDebugScreenFsm)parent;
    }

    private iGUIListBox listBox;
    /// <summary>
    /// Because this state object lives as long as the machine, this flag stops the stage buttons
    /// from being added again on later entries to the tab.
    /// </summary>
    private bool hasBuiltList;


    //-------------------------------------------------------
    public override void DoUpdate()
    {
    }

    //-------------------------------------------------------
    public override void EnterState()
    {
      LgBaseClass.DebugLog("Enter JumpToStageState");
      LgiGUIManager.onlyInstance.AddListener(this);

      listBox = LgiGUIManager.GetElement<iGUIListBox>("LevelList");

      if (!hasBuiltList)
      {
        // Adds one button per entry in BaStageList.stageOrder, inserted into the list box at
        // position i. Every button shares the name "JumpToLevel", which is the substring the click
        // handler matches.
        for (int i = 0; i < BaStageList.stageOrder.Length; i++)
        {
          iGUIButton adhoc = LgiGUIManager.AddElement<iGUIButton>("JumpToLevel", listBox, i);
          adhoc.label.text = BaStageList.stageOrder[i].title;
          // Stores a 1-based stage number: index 0 gives stage 1, and index 2 gives stage 3. The
          // click handler unboxes it with an (int) cast and writes it to the game info's Stage.
          adhoc.userData = (i + 1);
        }//for each level in game, spawn button for it
        hasBuiltList = true;
      }//if we need to build list
    }//EnterState

    //-------------------------------------------------------
    public override void ExitState()
    {
      LgiGUIManager.onlyInstance.RemoveListener(this);
    }//ExitState

    /// <summary>
    /// Each weapon type maps to one upgrade key and one consumable key, passed as strings to Start.
    /// The upgrade is marked built and the consumable count is set to 20, overwriting any existing
    /// count. For example, a count of 99 set on the consumables tab becomes 20.
    /// </summary>
    private void UnlockWeapon(ArrowType weapon)
    {
      string consumableType = string.Empty;
      string upgradeType = string.Empty;
      switch( weapon )
      {
        case ArrowType.VolleyOfArrows:
          consumableType = "558";
          upgradeType = "514";
          break;

        case ArrowType.PoisonArrows:
          consumableType = "503";
          upgradeType = "531";
          break;

        case ArrowType.SeekerArrows:
          consumableType = "555";
          upgradeType = "533";
          break;

        case ArrowType.ExplosiveArrows:
          consumableType = "504";
          upgradeType = "532";
          break;

        case ArrowType.FrostArrows:
          consumableType = "502";
          upgradeType = "541";
          break;

        case ArrowType.FlameArrows:
          consumableType = "498";
          upgradeType = "542";
          break;

        case ArrowType.LightningArrows:
          consumableType = "505";
          upgradeType = "545";
          break;

        case ArrowType.Catapult:
          consumableType = "556";
          upgradeType = "552";
          break;

      }//switch ArrowType

      // The upgrade record is closed before the consumable record is opened, so each record is
      // edited inside its own Start/Stop pair.
      BaDataUpgrade.Start( upgradeType );
      BaDataUpgrade.BuildPhase = BaDataUpgrade.BUILT;
      BaDataUpgrade.Stop();

      BaDataConsumables.Start( consumableType );
      BaDataConsumables.Count = 20;
      BaDataConsumables.Stop();
    }//UnlockWeapon

    //-------------------------------------------------------
    public override bool iGUIClickEvent(iGUIElement caller)
    {
      bool retVal = false;

      retVal = mainFsm.TestExitButton(caller);
      if (caller.name.Contains("JumpToLevel"))
      {
        // The stage is written to the "Guest" game info record, and the tutorial flag is cleared,
        // before LoadLevel, so both values are in place when the "Level" scene loads. The early
        // return skips the unlock checks below.
        BaDataGameInfo.Start("Guest");
        BaDataGameInfo.Stage = (int)caller.userData;
        BaDataGameInfo.Stop();

        BaStaticArgs.ShowTutorial = false;
        LgCore.LoadLevel("Level");
        return true;
      }

      // The unlock checks are independent ifs, not else-ifs, so a name containing more than one
      // key runs every matching block. Calling UnlockWeapon again for the same weapon writes the
      // same values. Every block also unlocks volley; for example, UnlockFire unlocks volley,
      // seeker, poison, explosive and flame. None of these blocks return true, so the handler
      // returns the exit-button result.
      if (caller.name.Contains("UnlockVolley"))
      {
        UnlockWeapon(ArrowType.VolleyOfArrows);  
      }

      if (caller.name.Contains("UnlockExplosive"))
      {
        UnlockWeapon( ArrowType.VolleyOfArrows);
        UnlockWeapon( ArrowType.ExplosiveArrows );
      }

      if (caller.name.Contains("UnlockPoison"))
      {
        UnlockWeapon( ArrowType.VolleyOfArrows);
        UnlockWeapon( ArrowType.PoisonArrows );
      }

      if (caller.name.Contains("UnlockSeeking"))
      {
        UnlockWeapon( ArrowType.VolleyOfArrows);
        UnlockWeapon( ArrowType.SeekerArrows );
      }

      if (caller.name.Contains("UnlockFire"))
      {
        UnlockWeapon( ArrowType.VolleyOfArrows);
        UnlockWeapon( ArrowType.SeekerArrows );
        UnlockWeapon( ArrowType.PoisonArrows );
        UnlockWeapon( ArrowType.ExplosiveArrows );
        UnlockWeapon( ArrowType.FlameArrows );
      }

      if (caller.name.Contains("UnlockIce"))
      {
        UnlockWeapon( ArrowType.VolleyOfArrows);
        UnlockWeapon( ArrowType.SeekerArrows );
        UnlockWeapon( ArrowType.PoisonArrows );
        UnlockWeapon( ArrowType.ExplosiveArrows );
        UnlockWeapon( ArrowType.FrostArrows );
      }

      if (caller.name.Contains("UnlockLightning"))
      {
        UnlockWeapon( ArrowType.VolleyOfArrows);
        UnlockWeapon( ArrowType.SeekerArrows );
        UnlockWeapon( ArrowType.PoisonArrows );
        UnlockWeapon(ArrowType.ExplosiveArrows);
        UnlockWeapon(ArrowType.LightningArrows);
      }

      // This is the one block that calls UnlockWeapon for all eight weapon types. It leaves every
      // mapped upgrade built and every mapped consumable at 20.
      if (caller.name.Contains("UnlockCatapult"))
      {
        UnlockWeapon( ArrowType.VolleyOfArrows);
        UnlockWeapon( ArrowType.SeekerArrows );
        UnlockWeapon( ArrowType.PoisonArrows );
        UnlockWeapon( ArrowType.ExplosiveArrows );
        UnlockWeapon( ArrowType.FlameArrows );
        UnlockWeapon( ArrowType.FrostArrows );
        UnlockWeapon( ArrowType.LightningArrows );
        UnlockWeapon( ArrowType.Catapult );
        
      }
      
      return retVal;
    }//iGUIClickEvent
  }//JumpToStageState

  //-------------------------
  public class TestsState : DebugState
  {
    protected BaDebugScreenFsm mainFsm;

    public TestsState(LgFsm parent) : base(parent)
    {
      mainFsm = (BaDebugScreenFsm)parent;
    }

    //-------------------------------------------------------
    public override void DoUpdate()
    {
    }

    //-------------------------------------------------------
    public override void EnterState()
    {
      LgBaseClass.DebugLog("Enter tests state");
      LgiGUIManager.onlyInstance.AddListener(this);
    }//EnterState

    //-------------------------------------------------------
    public override void ExitState()
    {
      LgiGUIManager.onlyInstance.RemoveListener(this);
    }//ExitState

    //-------------------------------------------------------
    public override bool iGUIClickEvent(iGUIElement caller)
    {
      // Only the exit button is acted on in this tab.
      return mainFsm.TestExitButton(caller);
    }//iGUIClickEvent
  }//TestsState

  //-------------------------
  public class MiscSettingsState : DebugState
  {
    protected BaDebugScreenFsm mainFsm;

    public MiscSettingsState(LgFsm parent) : base(parent)
    {
      mainFsm = (BaDebugScreenFsm)parent;
    }

    //-------------------------------------------------------
    public override void DoUpdate()
    {
    }

    //-------------------------------------------------------
    public override void EnterState()
    {
      LgBaseClass.DebugLog("Enter tests state");
      LgiGUIManager.onlyInstance.AddListener(this);
    }//EnterState

    //-------------------------------------------------------
    public override void ExitState()
    {
      LgiGUIManager.onlyInstance.RemoveListener(this);
    }//ExitState

    //-------------------------------------------------------
    public override bool iGUIClickEvent(iGUIElement caller)
    {
      bool retVal = false;

      retVal = mainFsm.TestExitButton(caller);
      // Simulates a day passing by moving stored dates one day earlier. The last-visit string is
      // parsed, one day is subtracted, and the result is written back in short date form; both
      // Parse and ToShortDateString use the current culture. The daily quest's last iteration day
      // becomes today's day of year minus one: on day 45 it stores 44, and on January 1 it stores
      // 0. DateTime.Parse throws if lastVisit is not a parseable date.
      if (caller.name.Contains( "btn_Progress1Day" ))
      {
        BaDataLoyalty.Start("Guest");
        string lastVisit = BaDataLoyalty.lastVisit;
        BaDataLoyalty.lastVisit = DateTime.Parse( lastVisit ).AddDays( -1.0 ).ToShortDateString();
        BaDataLoyalty.Stop();
    
        BaDataQuests.DailyQuestArray.SetParamInt( "LastIterationDayofYear", System.DateTime.Now.DayOfYear - 1 );

        return true;
      }//test progress 1 day button

      if (caller.name.Contains( "btn_InfiniteArrows" ))
      {
        LgBaseClass.DebugLogWarning( "removed: broken" );
        
        return true;
      }//test infinite arrows button

      if (caller.name.Contains( "btn_DeleteDailyQuest" ))
      {
        BaDataQuests.ClearDailyQuestInfo();
        return true;
      }


      
      return retVal;
    }//iGUIClickEvent
  }//MiscSettingsState
  //--------------------
  public class PlayerParameterState : DebugState
  {
    protected BaDebugScreenFsm mainFsm;

    /// <summary>
    /// All of these are looked up in EnterState under the PlayerParameters panel, so the click
    /// handler depends on the state having been entered.
    /// </summary>
    private iGUITextarea debugOut;
    private iGUINumberField goldField;
    private iGUINumberField experienceField;
    private iGUINumberField levelField;
    private iGUINumberField diamondsField;
    private iGUINumberField stoneField;
    private iGUITextfield nameField;

    private iGUIPanel playerParam;

    public PlayerParameterState(LgFsm parent) : base(parent)
    {
      mainFsm = (BaDebugScreenFsm)parent;
    }

    //-------------------------------------------------------
    public override void DoUpdate()
    {
    }

    //---------------------------------------
    public override bool iGUIClickEvent(iGUIElement caller)
    {
      // The "Guest" player record is opened before anything else, so every path must close it.
      // Each case calls Stop before returning true, and unmatched names fall through to the shared
      // Stop below.
      BaDataPlayer.Start("Guest");
      bool retVal = false;

      retVal = mainFsm.TestExitButton(caller);
      switch (caller.name)
      {
        case "1-NameButton":
          // Checks only that the name field is non-empty. It then reports the open record's
          // current name, level, experience and gold.
          if ((nameField.value != null) && (nameField.value != string.Empty))
	          debugOut.value = "Player is now: " + BaDataPlayer.Name + "\nLevel is: " + BaDataPlayer.Level + "\nExperience is: " + BaDataPlayer.Experience + "\nGold is: " + BaDataPlayer.Gold;
          else
            debugOut.value = "Please set an appropriate alpha-numeric name";
          BaDataPlayer.Stop();
          return true;

        case "ExperienceButton":
          // Convert.ToInt32 turns the field's value into an int before it is stored. The message
          // reads the value back from the record rather than from the field.
          BaDataPlayer.Experience = Convert.ToInt32(experienceField.value);
          debugOut.value = "Experience is now: " + BaDataPlayer.Experience;
          BaDataPlayer.Stop();
          return true;

        case "GoldButton":
          BaDataPlayer.Gold = Convert.ToInt32(goldField.value);
          debugOut.value = "Gold is now: " + BaDataPlayer.Gold;
          BaDataPlayer.Stop();
          return true;

        case "LevelButton":
          BaDataPlayer.Level = Convert.ToInt32(levelField.value);
          debugOut.value = "Level is now: " + BaDataPlayer.Level;
          BaDataPlayer.Stop();
          return true;

        case "DiamondButton":
          BaDataPlayer.Diamonds = Convert.ToInt32( diamondsField.value );
          debugOut.value = "Diamonds is now: " + BaDataPlayer.Diamonds;
          BaDataPlayer.Stop();
          return true;

        case "StoneButton":
          BaDataPlayer.Stone = Convert.ToInt32(stoneField.value);
          debugOut.value = "Stone is now: " + BaDataPlayer.Stone;
          BaDataPlayer.Stop();
          return true;

        case "7-CurrencyButton":
          // Sets all three currencies to 999999 in one click, overwriting current balances.
          BaDataPlayer.Stone = 999999;
          BaDataPlayer.Gold = 999999;
          BaDataPlayer.Diamonds = 999999;
          debugOut.value = "Recieved 999999 of each currency";
          BaDataPlayer.Stop();
          return true;

        default:
          LgBaseClass.DebugLogWarning("No case statement implemented for caller: " + caller.name);
          break;
      }//switch

      // Reached only through the default case, since every matched case returns earlier. The
      // runtime tree is therefore saved after an unmatched click.
      BaDataPlayer.Stop();
      LgRuntimeVars.SaveRuntimeTree();
      return retVal;
    }//iGUIClickEvent

    //-------------------------------------------------------
    public override void EnterState()
    {
      LgiGUIManager.onlyInstance.AddListener(this);

      playerParam = LgiGUIManager.GetElement<iGUIPanel>("PlayerParameters");
      // DebugAssert reports a missing panel. The lookups below pass playerParam as the parent
      // element to search under.
      LgBaseClass.DebugAssert(playerParam != null, "Could not find: PlayerParameters");

      debugOut = LgiGUIManager.GetElement<iGUITextarea>("DebugOut", playerParam);
      goldField = LgiGUIManager.GetElement<iGUINumberField>("GoldField", playerParam);
      experienceField = LgiGUIManager.GetElement<iGUINumberField>("ExperienceField", playerParam);
      levelField = LgiGUIManager.GetElement<iGUINumberField>("LevelField", playerParam);
      nameField = LgiGUIManager.GetElement<iGUITextfield>("NameField", playerParam);
      diamondsField = LgiGUIManager.GetElement<iGUINumberField>( "DiamondsField", playerParam );
      stoneField = LgiGUIManager.GetElement<iGUINumberField>("StoneField", playerParam);

      LgBaseClass.DebugLog("LOADED: PlayerParameterState");
    }//EnterState

    //-------------------------------------------------------
    public override void ExitState()
    {
      LgiGUIManager.onlyInstance.RemoveListener(this);
    }//ExitState
  }//PlayerParameterState

  //-------------------------
  public class PowerupState : DebugState
  {
    protected BaDebugScreenFsm mainFsm;
    private iGUIPanel guiParent;
    private iGUITextarea debugOut;
    private iGUITextfield nameField;
    private iGUINumberField idField;

    /// <summary>
    /// Fetched on entry only so that its presence in the runtime tree can be asserted.
    /// </summary>
    private JSONObject powerupObj;
    
    private iGUITextfield collectableId;
    private iGUINumberField collectableNum;

    public PowerupState( LgFsm parent) : base(parent)
    {
      mainFsm = (BaDebugScreenFsm)parent;
    }

    //-------------------------------------------------------
    public override void DoUpdate()
    {
    }

    //---------------------------------------
    public override bool iGUIClickEvent(iGUIElement caller)
    {
      bool retVal = false;

      retVal = mainFsm.TestExitButton(caller);
      switch (caller.name)
      {
        case "TogglePowerupId":
        {
          // The id is looked up by LandevoId first, so this toggle edits the powerup that the number
          // maps to.
          long wiId = Convert.ToInt64( idField.value );
          // The name returned by the lookup selects the record. isUnlocked is then flipped and the
          // result shown as "Name - id - state", so repeated clicks alternate between locked and
          // unlocked.
          string name = BaDataPowerups.GetNameByLandevoId( wiId );
          BaDataPowerups.Start( name );
          bool value = BaDataPowerups.isUnlocked;
          BaDataPowerups.isUnlocked = !value;

          debugOut.value = BaDataPowerups.Name + " - " + BaDataPowerups.LandevoId + " - " + BaDataPowerups.isUnlocked;
          BaDataPowerups.Stop();
          return true;
        }
        case "TogglePowerupName":
        {
          // Performs the same toggle keyed directly by the typed name, without the id lookup.
          BaDataPowerups.Start( nameField.value );
          bool value = BaDataPowerups.isUnlocked;
          BaDataPowerups.isUnlocked = !value;
          debugOut.value = BaDataPowerups.Name + " - " + BaDataPowerups.LandevoId + " - " + BaDataPowerups.isUnlocked;
          BaDataPowerups.Stop();
          
          return true;
        }

        case "1-ListPowerups":
          // Clears the text area first, then appends one "Name - id - state" line per powerup
          // record in index order. Repeated clicks rebuild the list instead of adding to it.
          debugOut.value = string.Empty;
          for (int i = 0; i < BaDataPowerups.GetObjectCount(); i++)
          {
            BaDataPowerups.Start( i );
    	      debugOut.value += BaDataPowerups.Name + " - ";
    	      debugOut.value += BaDataPowerups.LandevoId + " - ";
    	      debugOut.value += BaDataPowerups.isUnlocked + "\n";
            
            BaDataPowerups.Stop();
          }//for each data block, print the info
          return true;


        case "2-PopulatePowerups":
        {
          return true;
        }

        case "4-CollectableQuantityButton":
        {
          // Selects the collectable by the typed id string and overwrites its count with the
          // converted quantity; for example, a quantity field of 5 sets the count to 5 whatever it
          // was.
          BaDataCollectables.Start( collectableId.value );
          BaDataCollectables.Count = Convert.ToInt32( collectableNum.value );
          BaDataCollectables.Stop();
          return true;
        }
        default:
          LgBaseClass.DebugLogWarning( "Could not find a case for caller: " + caller.name );
          break;

      }//switch

      return retVal;
    }//iGUIClickEvent


    //-------------------------------------------------------
    public override void EnterState()
    {
      LgiGUIManager.onlyInstance.AddListener(this);

      // The same element names "DebugOut" and "NameField" are also fetched with the
      // PlayerParameters and IABTests panels as parent. Here guiParent is passed so the lookups
      // search under PowerupsCollectables.
      guiParent = LgiGUIManager.GetElement<iGUIPanel>("PowerupsCollectables");
      debugOut = LgiGUIManager.GetElement<iGUITextarea>("DebugOut", guiParent);
      nameField = LgiGUIManager.GetElement<iGUITextfield>("NameField", guiParent);
      idField = LgiGUIManager.GetElement<iGUINumberField>("IdField", guiParent);

      collectableId = LgiGUIManager.GetElement<iGUITextfield>("CollectableIdField", guiParent);
      collectableNum = LgiGUIManager.GetElement<iGUINumberField>("CollectableQuantityField", guiParent);

      //-- make sure our powerups are really there!
      powerupObj = LgRuntimeVars.GetBranchNode("Powerups");
      // Only checked on entry; the click cases above work through BaDataPowerups and do not read
      // powerupObj.
      LgBaseClass.DebugAssert(powerupObj != null, "Could not find group: Powerups");
  
      LgBaseClass.DebugLog("LOADED: PowerupState");
    }//EnterState

    //-------------------------------------------------------
    public override void ExitState()
    {
      LgiGUIManager.onlyInstance.RemoveListener(this);
    }//ExitState
  }//PowerupState

  //-------------------------
  public class IABStoreState : DebugState
  {
    protected BaDebugScreenFsm mainFsm;
    private iGUIPanel guiParent;
    private iGUITextarea debugOut;

    private iGUITextfield purchaseId;

    private iGUIButton testRefund;
    private iGUIButton restoreTransactions;

    public IABStoreState(LgFsm parent) : base(parent)
    {
      mainFsm = (BaDebugScreenFsm)parent;
    }

    //-------------------------------------------------------
    public override void DoUpdate()
    {
    }

    //---------------------------------------
    public override bool iGUIClickEvent(iGUIElement caller)
    {
      bool retVal = false;

      retVal = mainFsm.TestExitButton(caller);
      switch (caller.name)
      {
        case "1-PurchaseProduct":
          LgBaseClass.DebugLog("Case: 1-PurchaseProduct");
          string pID = purchaseId.label.text;
          return true;

        case "2-TestPurchase":
          LgBaseClass.DebugLog("Case: 2-TestPurchase" );
          return true;

        case "3-TestRefund":
          LgBaseClass.DebugLog("Case: 3-TestRefund" );
          return true;

        case "4-RestoreTransactions":
          LgBaseClass.DebugLog("Case: 4-RestoreTransactions");
          return true;
        default:
          LgBaseClass.DebugLogWarning( "Could not find a case for caller: " + caller.name );
          break;
      }//switch

      return retVal;
    }//iGUIClickEvent

    //----------------------
    public void PurchaseFinished( string pID )
    {
      // debugOut is assigned only in EnterState, so this callback and the ones below need the
      // state to have been entered at least once before they are called.
      debugOut.value = "Successfully purchased product: " + pID;
    }//PurchaseFinished

    //----------------------
    public void PurchaseCancelled( string PID )
    {
      debugOut.value = "Cancelled purchasing product: " + PID;
    }//PurchaseCancelled

    //----------------------
    public void PurchaseFailed( string pID )
    {
      debugOut.value = "Failed purchasing product: " + pID;
    }//PurchaseFailed

    //----------------------
    public void PurchaseRefunded( string pID )
    {
      debugOut.value = "Refund (or refunded, not sure) product: " + pID;
    }//PurchaseRefunded

    //----------------------
    public void TransactionsRestored()
    {
      debugOut.value = "Restored successful transactions";
    }//TransactionsRestored

    //----------------------
    public void TransactionsRestoredFailure( string error )
    {
      debugOut.value = "Failed restoring succesful transactions with error: " + error;
    }//TransactionsRestoredFailure

    //-------------------------------------------------------
    public override void EnterState()
    {
      LgBaseClass.DebugLog("EnterState of IAB State");
      LgiGUIManager.onlyInstance.AddListener(this);

      // Every lookup below searches under the IABTests panel, so "DebugOut" here is that panel's
      // text area, not the runtime tab's.
      guiParent = LgiGUIManager.GetElement<iGUIPanel>("IABTests");
      debugOut = LgiGUIManager.GetElement<iGUITextarea>("DebugOut", guiParent);

      purchaseId = LgiGUIManager.GetElement<iGUITextfield>("ProductId", guiParent);

      testRefund = LgiGUIManager.GetElement<iGUIButton>("TestRefund", guiParent);
      restoreTransactions = LgiGUIManager.GetElement<iGUIButton>("RestoreTransactions", guiParent);


      LgBaseClass.DebugLog("Loaded all of the scene objects");

      LgBaseClass.DebugLog("LOADED: IABStoreState");
    }//EnterState

    //-------------------------------------------------------
    public override void ExitState()
    {
      LgiGUIManager.onlyInstance.RemoveListener(this);
    }//ExitState
  }//IABStoreState



}//BaDebugScreenFsm
