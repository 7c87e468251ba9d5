using UnityEngine;
using EvbeNia;
using EvbeNia.UI;
using EvbeNia.FsmManagement;
using iGUI;

/// <summary>
/// The in-level HUD: the stage name (lbl_StageName), the castle's health (prb_CastleHealth) and
/// the weapon slots along the bottom of the screen. Slot i is the image img_Weapon{i}, tapped to
/// select it; a special weapon's slot shows its ammunition in lbl_WeaponCount{i} and is hidden
/// while it has none.
/// </summary>
public class BaHudFsm : LgFsm
{
    public static BaHudFsm onlyInstance;

    // The weapon of each slot; slot 0 holds the basic arrows, which need no ammunition.
    private static readonly ArrowType[] weaponSlots = {
        ArrowType.BasicArrows, ArrowType.VolleyOfArrows, ArrowType.PoisonArrows, ArrowType.SeekerArrows, ArrowType.ExplosiveArrows,
        ArrowType.FrostArrows, ArrowType.FlameArrows, ArrowType.LightningArrows, ArrowType.Catapult };

    private MainState mainState;

    /// <summary>
    /// BaMainGameFsm makes the HUD before the level, whose Start already names the stage, so the
    /// level scene's iGUI is initialised here.
    /// </summary>
    public BaHudFsm(string name) : base(name)
    {
        onlyInstance = this;
        LgiGUIManager.Init();
        mainState = new MainState(this);
    }

    public override void Destroy()
    {
        onlyInstance = null;
        base.Destroy();
    }

    public override void Start()
    {
        base.Start();
        SwapState(mainState);
    }

    public static void SetStageName(string title)
    {
        LgiGUIManager.GetElement<iGUILabel>("lbl_StageName").label.text = title;
    }

    public static void UpdateCastleIndicator()
    {
        iGUIProgressBar castleIndicator = LgiGUIManager.GetElement<iGUIProgressBar>("prb_CastleHealth");
        castleIndicator.max = BaStaticArgs.CastleHealthCurrentMax;
        castleIndicator.value = BaMainGameFsm.castleHealth;
        castleIndicator.refreshRect();
    }

    public static void RefreshWeaponCounts()
    {
        for (int i = 1; i < weaponSlots.Length; i++)
        {
            int count = BaArrowRechargeFsm.onlyInstance.GetCountOfWeapon(weaponSlots[i]);
            LgiGUIManager.GetElement<iGUILabel>("lbl_WeaponCount" + i).label.text = count.ToString();
            LgiGUIManager.GetElement<iGUIImage>("img_Weapon" + i).setEnabled(count > 0);
        }
    }

    /// <summary>
    /// Arms the player with the slot's weapon and greys the other slots.
    /// </summary>
    public void ChangeSelectedWeapon(int slot)
    {
        BaPlayerFsm.SetCurrentWeaponType(weaponSlots[slot]);
        for (int i = 0; i < weaponSlots.Length; i++)
        {
            LgiGUIManager.GetElement<iGUIImage>("img_Weapon" + i).backgroundColor = (i == slot) ? Color.white : Color.gray;
        }
    }

    private class MainState : LgFsmState
    {
        protected BaHudFsm mainFsm;

        public MainState(LgFsm parent) : base(parent)
        {
            mainFsm = (BaHudFsm)parent;
        }

        public override void EnterState()
        {
            LgiGUIManager.onlyInstance.AddListener(this);
            BaHudFsm.RefreshWeaponCounts();
            mainFsm.ChangeSelectedWeapon(0);
        }

        public override void ExitState()
        {
            LgiGUIManager.onlyInstance.RemoveListener(this);
        }

        public override bool iGUIClickEvent(iGUIElement caller)
        {
            for (int i = 0; i < weaponSlots.Length; i++)
            {
                if (caller.name == "img_Weapon" + i)
                {
                    mainFsm.ChangeSelectedWeapon(i);
                    return true;
                }
            }
            return false;
        }
    }
}
