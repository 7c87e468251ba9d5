/// <summary>
/// The part an enemy plays in a formation. Each stage maps roles to enemy types through BaRole.
/// </summary>
public enum BaEnemyRoles
{
    Soldier,
    Artillery,
    Payload,
    Shield,
    Buffer,
    Juggernaut,
    Sneak,
    Minion,
    Elite
}
