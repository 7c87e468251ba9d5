/// <summary>
/// Every kind of enemy a stage can spawn. Each value has its own pool in BaEnemySpawnerFsm.
/// </summary>
public enum BaNewEnemyType
{
    HammerSkeleton,
    ArcherSkeleton,
    AthleteSkeleton,
    KnightSkeleton,
    PygmySkeleton,
    MinerSkeleton,
    AssassinSkeleton,
    ExplosiveSkeleton,
    WhiteMageSkeleton,
    BlackMageSkeleton,
    ShieldSkeleton,
    VikingSkeleton,
    InfernalSkeleton,
    TrollBoss
}
