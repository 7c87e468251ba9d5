/// <summary>
/// A wave of enemies, spawned slot by slot in the order of its deployments.
/// </summary>
public class BaEnemyFormation
{
    public BaEnemyUnitDeployment[] deployments;

    public BaEnemyFormation(BaEnemyUnitDeployment[] deployments)
    {
        this.deployments = deployments;
    }
}
