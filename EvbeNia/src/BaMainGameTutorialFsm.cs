using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;
using EvbeNia.UI;

/// <summary>
/// The in-level tutorial, told by the archer from the "TutorialString" texts. The first steps hold
/// the spawner and send one soldier to practise on; the rest of the wave follows once he falls.
/// The weapon steps wait unseen for a stage in which a special weapon has ammo. Leaving the last
/// step marks the tutorial done and gives the diamond that the tutorial notification promises.
/// </summary>
public class BaMainGameTutorialFsm : BaTutorialBaseFsm
{
    private const PopupCharacter GUIDE = PopupCharacter.ElfArcher;
    private const SmallPopupAlignment ALIGNMENT = SmallPopupAlignment.Top;

    /// <summary>
    /// Read when the spawner starts: set, it spawns at once; clear, it waits first. It stays clear
    /// until the tutorial lets the first wave go.
    /// </summary>
    public static bool spawnerGreenLight = false;

    public BaMainGameTutorialFsm()
        : base("MainGame")
    {
        stepList.Add(new CastleStep(this));
        stepList.Add(new SwipeStep(this));
        stepList.Add(new FirstEnemyStep(this));
        stepList.Add(new KillEnemyStep(this));
        stepList.Add(new ReleaseWaveStep(this));
        stepList.Add(new SwapWeaponStep(this));
        stepList.Add(new TapStep(this, "TutorialString:7"));
        stepList.Add(new LastStep(this));
    }

    public class CastleStep : BaTutorialStepTextState
    {
        public CastleStep(LgFsm parent) : base(parent, "TutorialString:1", GUIDE, ALIGNMENT, true) { }

        protected override void InitStep()
        {
            BaEnemySpawnerFsm.SetManualSpawnModeTut(true);
        }
    }

    /// <summary>
    /// Ends on the first tap after the popup shows. The tap still fires, since every input listener
    /// gets DoAllClicks.
    /// </summary>
    public class TapStep : BaTutorialStepTextState
    {
        protected bool done;

        public TapStep(LgFsm parent, string textKey) : base(parent, textKey, GUIDE, ALIGNMENT, false) { }

        protected override bool StepCompleted()
        {
            return done;
        }

        public override void DoAllClicks(Vector2 screenPos)
        {
            done = shown;
        }

        public override void EnterState()
        {
            done = false;
            LgInputManager.onlyInstance.AddListener(this);
            base.EnterState();
        }

        public override void ExitState()
        {
            LgInputManager.onlyInstance.RemoveListener(this);
            base.ExitState();
        }
    }

    public class SwipeStep : TapStep
    {
        public SwipeStep(LgFsm parent) : base(parent, "TutorialString:2") { }

        protected override void InitStep()
        {
            BaEnemySpawnerFsm.SetManualSpawnModeTut(true);
        }

        public override void DoAllClicks(Vector2 screenPos)
        {
        }

        public override void DoDragEnd(Vector2 screenPos)
        {
            done = shown;
        }
    }

    /// <summary>
    /// The spawner puts one soldier ahead of the held wave; the popup waits until he is out.
    /// </summary>
    public class FirstEnemyStep : TapStep
    {
        public FirstEnemyStep(LgFsm parent) : base(parent, "TutorialString:3") { }

        protected override void InitStep()
        {
            BaEnemySpawnerFsm.SetManualSpawnModeTut(true);
            BaEnemySpawnerFsm.ManuallySpawnEnemyTut();
        }

        protected override bool ShouldDisplay()
        {
            return !BaEnemySpawnerFsm.IsActivePoolEmptyTut();
        }
    }

    public class KillEnemyStep : BaTutorialStepTextState
    {
        public KillEnemyStep(LgFsm parent) : base(parent, "TutorialString:4", GUIDE, ALIGNMENT, false) { }

        protected override bool StepCompleted()
        {
            return BaEnemySpawnerFsm.IsActivePoolEmptyTut();
        }
    }

    public class ReleaseWaveStep : BaTutorialStepTextState
    {
        public ReleaseWaveStep(LgFsm parent) : base(parent, "TutorialString:5", GUIDE, ALIGNMENT, true) { }

        protected override void InitStep()
        {
            BaEnemySpawnerFsm.SetManualSpawnModeTut(false);
            spawnerGreenLight = true;
        }
    }

    /// <summary>
    /// Shown only once a special weapon has ammo; ends when the player picks another weapon.
    /// </summary>
    public class SwapWeaponStep : BaTutorialStepTextState
    {
        public SwapWeaponStep(LgFsm parent) : base(parent, "TutorialString:6", GUIDE, ALIGNMENT, false) { }

        protected override bool StepCompleted()
        {
            return BaPlayerFsm.GetCurrentWeaponType() != ArrowType.BasicArrows;
        }

        protected override bool ShouldDisplay()
        {
            bool hasAmmo = false;
            for (int i = 0; i < BaDataConsumables.GetObjectCount(); i++)
            {
                BaDataConsumables.Start(i);
                hasAmmo = hasAmmo || BaDataConsumables.Count > 0;
                BaDataConsumables.Stop();
            }
            return hasAmmo;
        }
    }

    public class LastStep : BaTutorialStepTextState
    {
        public LastStep(LgFsm parent) : base(parent, "TutorialString:8", GUIDE, ALIGNMENT, true) { }

        /// <summary>
        /// The step is left only on the way out of the tutorial. The saved flag makes the diamond
        /// a one-time gift.
        /// </summary>
        public override void ExitState()
        {
            base.ExitState();
            BaDataPlayer.Start("Guest");
            bool firstCompletion = !BaDataPlayer.HasCompletedTutorial;
            BaDataPlayer.HasCompletedTutorial = true;
            BaDataPlayer.Stop();
            if (firstCompletion)
            {
                BaStaticArgs.UpdateCurrencies(0, 0, 1);
            }
        }
    }
}
