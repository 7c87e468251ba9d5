/// <summary>
/// The named formations that BaStageList builds its stages from. Each name lists its slots in spawn
/// order, e.g. OneShieldTwoSoldiers is a Shield followed by two Soldiers.
/// </summary>
public static class BaFormationList
{
    /// <summary>
    /// Seconds between two slots of a formation: the usual march, an escort close behind its
    /// shield, a swarm of minions, a rush and a wide spread.
    /// </summary>
    private const float NORMAL = 1.5f;
    /// <summary>
    /// The spawner adds the waits up, so ArtilleryEscort's three slots spawn 0, 1.0 and 2.0 seconds
    /// after the formation starts.
    /// </summary>
    private const float ESCORT = 1.0f;
    /// <summary>
    /// SevenMinions spans 6 × 0.75 = 4.5 seconds from its first minion to its last.
    /// </summary>
    private const float MINIONS = 0.75f;
    /// <summary>
    /// FourPayloadRush lands its last payload 3 × 0.5 = 1.5 seconds after the first one.
    /// </summary>
    private const float RUSH = 0.5f;
    /// <summary>
    /// TwoPayloadsWide puts its second payload 4 seconds behind the first one.
    /// </summary>
    private const float WIDE = 4.0f;

    /// <summary>
    /// Each field is built once, when the class is first used. Anything that reads a field shares
    /// the same formation and deployment objects, so changing a deployment's public fields at run
    /// time changes it for every reader.
    /// </summary>
    public static readonly BaEnemyFormation ArtilleryEscort = Formation(ESCORT, BaEnemyRoles.Shield, BaEnemyRoles.Artillery, BaEnemyRoles.Shield);
    public static readonly BaEnemyFormation BufferEscort = Formation(ESCORT, BaEnemyRoles.Shield, BaEnemyRoles.Buffer, BaEnemyRoles.Shield);
    /// <summary>
    /// A formation has one slot per role passed, so this one has five.
    /// </summary>
    public static readonly BaEnemyFormation FiveMinions = Formation(MINIONS, BaEnemyRoles.Minion, BaEnemyRoles.Minion, BaEnemyRoles.Minion, BaEnemyRoles.Minion, BaEnemyRoles.Minion);
    public static readonly BaEnemyFormation FourPayloadRush = Formation(RUSH, BaEnemyRoles.Payload, BaEnemyRoles.Payload, BaEnemyRoles.Payload, BaEnemyRoles.Payload);
    public static readonly BaEnemyFormation OneArtillery = Formation(NORMAL, BaEnemyRoles.Artillery);
    public static readonly BaEnemyFormation OneBuffer = Formation(NORMAL, BaEnemyRoles.Buffer);
    public static readonly BaEnemyFormation OneElite = Formation(NORMAL, BaEnemyRoles.Elite);
    /// <summary>
    /// Only roles are stored here, so the enemy that a Juggernaut or Buffer slot becomes is decided
    /// per stage, not by this list.
    /// </summary>
    public static readonly BaEnemyFormation OneJuggernautOneBuffer = Formation(NORMAL, BaEnemyRoles.Juggernaut, BaEnemyRoles.Buffer);
    public static readonly BaEnemyFormation OneJuggernautTwoArtillery = Formation(NORMAL, BaEnemyRoles.Juggernaut, BaEnemyRoles.Artillery, BaEnemyRoles.Artillery);
    public static readonly BaEnemyFormation OneJuggernautTwoSoldiers = Formation(NORMAL, BaEnemyRoles.Juggernaut, BaEnemyRoles.Soldier, BaEnemyRoles.Soldier);
    public static readonly BaEnemyFormation OnePayload = Formation(NORMAL, BaEnemyRoles.Payload);
    public static readonly BaEnemyFormation OnePayloadOneArtillery = Formation(NORMAL, BaEnemyRoles.Payload, BaEnemyRoles.Artillery);
    /// <summary>
    /// The shield pairs use ESCORT, so the second unit follows 1 second behind the shield, against
    /// 1.5 seconds for OneSoldierOneArtillery.
    /// </summary>
    public static readonly BaEnemyFormation OneShieldOneArtillery = Formation(ESCORT, BaEnemyRoles.Shield, BaEnemyRoles.Artillery);
    public static readonly BaEnemyFormation OneShieldOneBuffer = Formation(ESCORT, BaEnemyRoles.Shield, BaEnemyRoles.Buffer);
    public static readonly BaEnemyFormation OneShieldOnePayload = Formation(ESCORT, BaEnemyRoles.Shield, BaEnemyRoles.Payload);
    /// <summary>
    /// A formation uses a single spacing for all of its gaps, so the first minion here also trails
    /// the shield by 0.75 seconds.
    /// </summary>
    public static readonly BaEnemyFormation OneShieldThreeMinions = Formation(MINIONS, BaEnemyRoles.Shield, BaEnemyRoles.Minion, BaEnemyRoles.Minion, BaEnemyRoles.Minion);
    public static readonly BaEnemyFormation OneShieldTwoArtillery = Formation(ESCORT, BaEnemyRoles.Shield, BaEnemyRoles.Artillery, BaEnemyRoles.Artillery);
    public static readonly BaEnemyFormation OneShieldTwoSneaks = Formation(ESCORT, BaEnemyRoles.Shield, BaEnemyRoles.Sneak, BaEnemyRoles.Sneak);
    public static readonly BaEnemyFormation OneShieldTwoSoldiers = Formation(ESCORT, BaEnemyRoles.Shield, BaEnemyRoles.Soldier, BaEnemyRoles.Soldier);
    public static readonly BaEnemyFormation OneSneak = Formation(NORMAL, BaEnemyRoles.Sneak);
    public static readonly BaEnemyFormation OneSoldier = Formation(NORMAL, BaEnemyRoles.Soldier);
    public static readonly BaEnemyFormation OneSoldierOneArtillery = Formation(NORMAL, BaEnemyRoles.Soldier, BaEnemyRoles.Artillery);
    public static readonly BaEnemyFormation OneSoldierOnePayload = Formation(NORMAL, BaEnemyRoles.Soldier, BaEnemyRoles.Payload);
    public static readonly BaEnemyFormation SevenMinions = Formation(MINIONS, BaEnemyRoles.Minion, BaEnemyRoles.Minion, BaEnemyRoles.Minion, BaEnemyRoles.Minion, BaEnemyRoles.Minion, BaEnemyRoles.Minion, BaEnemyRoles.Minion);
    public static readonly BaEnemyFormation ThreeJuggernauts = Formation(NORMAL, BaEnemyRoles.Juggernaut, BaEnemyRoles.Juggernaut, BaEnemyRoles.Juggernaut);
    public static readonly BaEnemyFormation ThreeMinions = Formation(MINIONS, BaEnemyRoles.Minion, BaEnemyRoles.Minion, BaEnemyRoles.Minion);
    public static readonly BaEnemyFormation ThreeSoldiers = Formation(NORMAL, BaEnemyRoles.Soldier, BaEnemyRoles.Soldier, BaEnemyRoles.Soldier);
    public static readonly BaEnemyFormation TwoArtillery = Formation(NORMAL, BaEnemyRoles.Artillery, BaEnemyRoles.Artillery);
    public static readonly BaEnemyFormation TwoJuggernauts = Formation(NORMAL, BaEnemyRoles.Juggernaut, BaEnemyRoles.Juggernaut);
    public static readonly BaEnemyFormation TwoPayloadRush = Formation(RUSH, BaEnemyRoles.Payload, BaEnemyRoles.Payload);
    public static readonly BaEnemyFormation TwoPayloadsTwoArtillery = Formation(NORMAL, BaEnemyRoles.Payload, BaEnemyRoles.Payload, BaEnemyRoles.Artillery, BaEnemyRoles.Artillery);
    public static readonly BaEnemyFormation TwoPayloadsTwoSneaks = Formation(NORMAL, BaEnemyRoles.Payload, BaEnemyRoles.Payload, BaEnemyRoles.Sneak, BaEnemyRoles.Sneak);
    public static readonly BaEnemyFormation TwoPayloadsWide = Formation(WIDE, BaEnemyRoles.Payload, BaEnemyRoles.Payload);
    public static readonly BaEnemyFormation TwoSneaks = Formation(NORMAL, BaEnemyRoles.Sneak, BaEnemyRoles.Sneak);
    public static readonly BaEnemyFormation TwoSoldiers = Formation(NORMAL, BaEnemyRoles.Soldier, BaEnemyRoles.Soldier);
    public static readonly BaEnemyFormation TwoSoldiersOneArtillery = Formation(NORMAL, BaEnemyRoles.Soldier, BaEnemyRoles.Soldier, BaEnemyRoles.Artillery);
    public static readonly BaEnemyFormation TwoSoldiersOneJuggernaut = Formation(NORMAL, BaEnemyRoles.Soldier, BaEnemyRoles.Soldier, BaEnemyRoles.Juggernaut);
    public static readonly BaEnemyFormation TwoSoldierTwoArtillery = Formation(NORMAL, BaEnemyRoles.Soldier, BaEnemyRoles.Soldier, BaEnemyRoles.Artillery, BaEnemyRoles.Artillery);

    /// <summary>
    /// The first slot spawns as soon as the formation starts; every later slot waits seperation
    /// seconds after the one before it.
    /// </summary>
    private static BaEnemyFormation Formation(float seperation, params BaEnemyRoles[] roles)
    {
        // There is one deployment per role, in the same order, so deployments[i] spawns roles[i].
        BaEnemyUnitDeployment[] deployments = new BaEnemyUnitDeployment[roles.Length];
        // An empty roles list would give a formation with no deployments; every field above passes
        // at least one role.
        for (int i = 0; i < roles.Length; i++)
        {
            // The first slot gets a wait of 0 so the formation starts with no delay. For
            // TwoSoldiers the waits are 0 and 1.5, so the second soldier appears 1.5 seconds after
            // the first.
            deployments[i] = new BaEnemyUnitDeployment(roles[i], (i == 0) ? 0f : seperation);
        }
        // The constructor keeps this array as it is, without copying it, so the formation holds
        // this exact array.
        return new BaEnemyFormation(deployments);
    }
}
