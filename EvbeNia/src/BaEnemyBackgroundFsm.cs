using EvbeNia.FsmManagement;

/// <summary>
/// Runs beside an enemy's own FSM and does its per-frame upkeep whatever state the enemy is in: the
/// life timer, buffs, debuffs, knockback and the repeating time interval.
/// </summary>
public class BaEnemyBackgroundFsm : LgFsm
{
    private MainState mainState;
    private BaEnemyFsm enemyFsm;
    private float intervalTimer;

    public BaEnemyBackgroundFsm(string name, BaEnemyFsm enemy)
        : base(name)
    {
        enemyFsm = enemy;
        mainState = new MainState(this);
    }

    public override void Start()
    {
        base.Start();
        intervalTimer = 0f;
        SwapState(mainState);
    }

    /// <summary>
    /// Starts the enemy's time interval over from zero.
    /// </summary>
    public void RestartTimeInterval()
    {
        intervalTimer = 0f;
    }

    class MainState : LgFsmState
    {
        protected BaEnemyBackgroundFsm mainFsm;

        public MainState(LgFsm parent)
            : base(parent)
        {
            mainFsm = (BaEnemyBackgroundFsm)parent;
        }

        public override void DoUpdate()
        {
            BaEnemyFsm enemy = mainFsm.enemyFsm;

            enemy.UpdateLifeTimer();
            // Speed is rebuilt from originalSpeed every frame, so haste, slow and knockback only
            // change it for as long as they are applied below.
            enemy.Speed = enemy.originalSpeed;
            enemy.HandleBuffs();
            enemy.HandleDebuffs();
            enemy.ProcessKnockback();

            // An enemy that never sets enemyIntervalLength gets TimeIntervalFinished every frame.
            mainFsm.intervalTimer += GetDeltaTime();
            if (mainFsm.intervalTimer >= enemy.enemyIntervalLength)
            {
                mainFsm.intervalTimer = 0f;
                enemy.TimeIntervalFinished();
            }
        }
    }
}
