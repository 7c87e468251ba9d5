using UnityEngine;
using EvbeNia;
using EvbeNia.FsmManagement;

/// <summary>
/// Per-weapon recharge and ammunition. The counts of the special weapons are read from
/// BaDataConsumables when the FSM starts, spent by FiredArrow and written back by
/// SerializeArrowData at the end of the stage.
/// </summary>
public class BaArrowRechargeFsm : LgFsm
{
    public static BaArrowRechargeFsm onlyInstance;

    // Per ArrowType, in enum order: seconds before the weapon fires again, and the
    // BaDataConsumables record of its ammunition (null for unlimited).
    private static readonly float[] RECHARGE_TIMES = { 0.35f, 1.0f, 1.0f, 1.5f, 1.0f, 1.5f, 0.75f, 3.0f, 4.0f, 0.0f };
    private static readonly string[] CONSUMABLE_IDS = { null, "498", "502", "505", "503", "504", "555", "558", "556", null };

    private RechargingState rechargingState;
    private float[] rechargeTimers;
    private int[] weaponCounts;

    public BaArrowRechargeFsm(string name) : base(name)
    {
        onlyInstance = this;
        rechargingState = new RechargingState(this);
        rechargeTimers = new float[RECHARGE_TIMES.Length];
        weaponCounts = new int[CONSUMABLE_IDS.Length];
    }

    public override void Destroy()
    {
        onlyInstance = null;
        base.Destroy();
    }

    public override void Start()
    {
        base.Start();
        for (int i = 0; i < CONSUMABLE_IDS.Length; i++)
        {
            if (CONSUMABLE_IDS[i] != null)
            {
                BaDataConsumables.Start(CONSUMABLE_IDS[i]);
                weaponCounts[i] = BaDataConsumables.Count;
                BaDataConsumables.Stop();
            }
        }
        SwapState(rechargingState);
    }

    public static bool AvailableToFire(ArrowType type)
    {
        return onlyInstance.rechargeTimers[(int)type] <= 0.0f;
    }

    public void FiredArrow(ArrowType type)
    {
        rechargeTimers[(int)type] = RECHARGE_TIMES[(int)type];
        if (CONSUMABLE_IDS[(int)type] != null)
        {
            weaponCounts[(int)type] -= 1;
        }
    }

    /// <summary>
    /// False once a special weapon has no ammunition left; weapons without a count always pass.
    /// </summary>
    public bool CheckCountofWeapon(ArrowType type)
    {
        return CONSUMABLE_IDS[(int)type] == null || weaponCounts[(int)type] > 0;
    }

    public int GetCountOfWeapon(ArrowType type)
    {
        return weaponCounts[(int)type];
    }

    /// <summary>
    /// BaPlayerFsm also takes each flame shot off its record at once; the count written here is
    /// the same, since FiredArrow spent it too.
    /// </summary>
    public void SerializeArrowData()
    {
        for (int i = 0; i < CONSUMABLE_IDS.Length; i++)
        {
            if (CONSUMABLE_IDS[i] != null)
            {
                BaDataConsumables.Start(CONSUMABLE_IDS[i]);
                BaDataConsumables.Count = weaponCounts[i];
                BaDataConsumables.Stop();
            }
        }
    }

    private class RechargingState : LgFsmState
    {
        protected BaArrowRechargeFsm mainFsm;

        public RechargingState(LgFsm parent) : base(parent)
        {
            mainFsm = (BaArrowRechargeFsm)parent;
        }

        public override void DoUpdate()
        {
            for (int i = 0; i < mainFsm.rechargeTimers.Length; i++)
            {
                mainFsm.rechargeTimers[i] -= GetDeltaTime();
            }
        }
    }
}
