/// <summary>
/// Binds a formation role to the enemy type that fills it in one stage.
/// </summary>
public class BaRole
{
    public BaEnemyRoles role;
    public BaNewEnemyType type;

    public BaRole(BaEnemyRoles role, BaNewEnemyType type)
    {
        this.role = role;
        this.type = type;
    }
}
