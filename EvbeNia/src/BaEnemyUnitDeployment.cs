/// <summary>
/// One slot of a formation: the role to spawn and the seconds to wait after the previous slot.
/// The spawner adds the waits up, so the first slot's wait is the delay before the formation
/// starts.
/// </summary>
public class BaEnemyUnitDeployment
{
    public BaEnemyRoles role;
    public float seperation;

    public BaEnemyUnitDeployment(BaEnemyRoles role, float seperation)
    {
        this.role = role;
        this.seperation = seperation;
    }
}
