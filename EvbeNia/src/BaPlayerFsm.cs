/*
 * Turns player clicks into arrow shots through a single instance reached by static members, which
 * also track the selected arrow type. The constructor builds and starts the recharge machine and
 * builds the volley machine. Start, which must follow, starts the volley machine, registers with
 * the FSM manager and enters PlayingState, whose entry subscribes to input. Each click reaches
 * FireWeapon, which checks recharge and arrow availability, fires through the arrow manager or
 * volley machine, records the shot and refreshes the HUD. Consumable counts are read and changed
 * between Start and Stop calls on BaDataConsumables.
 */
using System;
using System.Collections;
using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.UI;
using EvbeNia.Audio;

[Serializable]
public class BaPlayerFsm : LgFsm
{
    // Global Reference
    static   BaPlayerFsm   onlyInstance;
    
    // A storage helper space for the main state used.
    private PlayingState playingState;
    
    private GameObject ArrowOriginRef;

    private int currentWeapon;
    private ArrayList WeaponStatusArray;

    private ArrowType activeWeapon;

    private BaArrowRechargeFsm arrowRechargeFsm;
    private BaVolleyBehaviorFsm volleyFsm;

    // Establish the FSM on the Hierarchy, with the provided name
    public BaPlayerFsm(string name) : base(name)
    {
        // Every static member dereferences onlyInstance, so a constructed instance is needed
        // first; constructing another replaces it.
        onlyInstance  = this;
        playingState   = new PlayingState(this);
        
        arrowRechargeFsm = new BaArrowRechargeFsm("RechargeFsm");
        // The recharge machine runs from construction, before this machine's Start, while the
        // volley machine waits for Start.
        arrowRechargeFsm.Start();
        
        volleyFsm = new BaVolleyBehaviorFsm("VolleyFsm");

    }
    
    // OnDestroy - do not know why this would be called, but it is the common core
    // pattern.
    public override void Destroy()
    {
        // After this, static members such as FireWeapon have no instance to use.
        onlyInstance = null;
         
        // Delete the FSM 
        base.Destroy();
    }
    
    
    // The Start pattern from start awake in regular monobehavour
    public override void Start()
    {
        ArrowOriginRef = GameObject.Find("ArrowOriginRef"); 
        // Every Start resets the selection to basic arrows.
        activeWeapon= ArrowType.BasicArrows;
        volleyFsm.Start();
        LgFsmManager.onlyInstance.AddListener(this);
        SwapState(playingState);
    }
    
    public override void Stop()
    {
        // Clean up. Got to keep thing together.
        LgFsmManager.onlyInstance.RemoveListener(this);
    }
    
    public static void FireWeapon(Vector2 screenHPos)
    {
        // Two gates: the recharge machine must allow the type, then the arrow manager must have
        // arrows of it. The HUD refresh runs whenever the first gate passes, even if no arrow
        // fires.
        if (BaArrowRechargeFsm.AvailableToFire(onlyInstance.activeWeapon))
        {
            if (BaArrowManager.AvailableArrows(onlyInstance.activeWeapon))
            {
                switch (onlyInstance.activeWeapon)
                {
                    case ArrowType.BasicArrows:
                    BaArrowManager.onlyInstance.FireArrow(ArrowType.BasicArrows, screenHPos);
                        onlyInstance.arrowRechargeFsm.FiredArrow(ArrowType.BasicArrows);
                        break;
                    case ArrowType.FlameArrows:
                        BaArrowManager.onlyInstance.FireArrow(ArrowType.FlameArrows, screenHPos);
                        onlyInstance.arrowRechargeFsm.FiredArrow(ArrowType.FlameArrows);
                        // Of all types, only flame arrows also reduce a consumable count here,
                        // keyed by a fixed string.
                        DecrementCountOfWeaponType("498");
                        break;
                    case ArrowType.VolleyOfArrows:
                        // Volleys go through the volley machine instead of the arrow manager, but
                        // are still recorded with the recharge machine.
                        onlyInstance.volleyFsm.FireVolley(screenHPos);
                        onlyInstance.arrowRechargeFsm.FiredArrow(ArrowType.VolleyOfArrows);
                        break;
                    case ArrowType.ExplosiveArrows:
                        BaArrowManager.onlyInstance.FireArrow(ArrowType.ExplosiveArrows, screenHPos);
                        onlyInstance.arrowRechargeFsm.FiredArrow(ArrowType.ExplosiveArrows);
                        break;
                    case ArrowType.FrostArrows:
                        BaArrowManager.onlyInstance.FireArrow(ArrowType.FrostArrows, screenHPos);
                        onlyInstance.arrowRechargeFsm.FiredArrow(ArrowType.FrostArrows);
                        break;
                    case ArrowType.LightningArrows:
                        BaArrowManager.onlyInstance.FireArrow(ArrowType.LightningArrows, screenHPos);
                        onlyInstance.arrowRechargeFsm.FiredArrow(ArrowType.LightningArrows);
                        break;
                    case ArrowType.PoisonArrows:
                        BaArrowManager.onlyInstance.FireArrow(ArrowType.PoisonArrows, screenHPos);
                        onlyInstance.arrowRechargeFsm.FiredArrow(ArrowType.PoisonArrows);
                        break;
                    case ArrowType.SeekerArrows:
                        BaArrowManager.onlyInstance.FireArrow(ArrowType.SeekerArrows, screenHPos);
                        onlyInstance.arrowRechargeFsm.FiredArrow(ArrowType.SeekerArrows);
                        break;
                    case ArrowType.Catapult:
                        BaArrowManager.onlyInstance.FireArrow(ArrowType.Catapult, screenHPos);
                        onlyInstance.arrowRechargeFsm.FiredArrow(ArrowType.Catapult);
                        break;
                    default:
                        LgBaseClass.DebugAssert(false, "Did not find the arrow type : " + onlyInstance.activeWeapon);
                        break;
                }
                
            }
            BaHudFsm.RefreshWeaponCounts();
        }

        // Runs after every fire attempt, successful or not: a non-basic selection whose count
        // check returns false makes the HUD select index 0.
        if (onlyInstance.activeWeapon != ArrowType.BasicArrows && BaArrowRechargeFsm.onlyInstance.CheckCountofWeapon(onlyInstance.activeWeapon) == false)
        {
            BaHudFsm.onlyInstance.ChangeSelectedWeapon(0);
        }
    }

    public static void SetCurrentWeaponType(ArrowType type)
    {
        onlyInstance.activeWeapon = type;
    }

    public static ArrowType GetCurrentWeaponType()
    {
        return onlyInstance.activeWeapon;
    }

    public static void DecrementCountOfWeaponType(string landevoWeaponString)
    {
        // Start selects the record by key before Count is touched, and Stop ends the access; every
        // read or write of Count sits between them.
        BaDataConsumables.Start(landevoWeaponString);
        BaDataConsumables.Count -= 1;
        BaDataConsumables.Stop();
    }

    public static bool IsWeaponTypeCountAtZero(string landevoWeaponString)
    {
        bool result = false;
        BaDataConsumables.Start(landevoWeaponString);
        // Only a count of exactly zero yields true; the record is closed before returning either
        // way.
        if (BaDataConsumables.Count == 0)
        {
            result = true;
        }
        BaDataConsumables.Stop();
        
        return result;
    }    
    
    // Define the state type for a manager type Finate State Machine
    public class PlayingState : LgFsmState
    {
        // A protected variable for the typed parent
        protected BaPlayerFsm mainFsm;
        private float deltaTime;
        private bool needToFireArrow;
        private Vector2 position;

        public PlayingState(LgFsm parent) : base(parent)
        {
            mainFsm = (BaPlayerFsm)parent;
        }

        public override bool DoClick(Vector2 screenPos)
        {
            // Every click is passed to FireWeapon, and the method returns true for all of them.
            BaPlayerFsm.FireWeapon(screenPos);
            return true;
        }

        public override void EnterState()
        {
            // Input arrives only while this state is current; ExitState unsubscribes, so leaving
            // the state stops clicks from firing.
            LgInputManager.onlyInstance.AddListener(this);
            position = new Vector2(10.0f, 10.0f);
            deltaTime = 0;
        }
        
        public override void ExitState()
        {
            LgInputManager.onlyInstance.RemoveListener(this);
        }
    }
}
