/*
 * Plain holders for a stage's win rewards and for its title, spawn delay, enemy roles and
 * formations. Arrays are stored and returned as the same references, so changes through any holder
 * are shared.
 */
using EvbeNia;

public class BaStageRewards
{
	public int[] WinRewards;

	public BaStageRewards(int[] winRewards)
	{
		WinRewards = winRewards;
	}

	public int[] GetWinList()
	{
		return WinRewards;
	}
}

public class BaStageInfo
{
	public string title;
	private BaRole[] enemyRoles;
	private BaEnemyFormation[] formations;
	public float delayBetweenSpawns;

	public BaStageInfo(string stageTitle, float spawnDelay, BaRole[] roles, BaEnemyFormation[] enemyFormations)
	{
		title = stageTitle;
		delayBetweenSpawns = spawnDelay;
		enemyRoles = roles;
		formations = enemyFormations;
	}
	
	public BaEnemyFormation[] GetFormations()
	{
		return formations;
	}

	public BaRole[] GetEnemyRoles()
	{
		return enemyRoles;
	}
	
	public float GetSpawnDelay()
	{
		return delayBetweenSpawns;
	}
}
