using UnityEngine;
using EvbeNia;

public class BaExperience
{
    // current xp gained level up formula variables
    public static float experienceToGive;
    static int currentExperience;
    
    static int currentLevel;
    static int newLevel;

    public static bool levelUp;

    private static float PLAYER_LEVEL_XP_REQ_BASE;
    private static float PLAYER_LEVEL_XP_REQ_RATE;

    static BaExperience()
    {
		// Parameter references can be created statically since they do not change!
		// ...Otherwise instead of parameter refs, we would have to make this a manager
        PLAYER_LEVEL_XP_REQ_BASE = BaLandevoGameParameters.Get<float>("PlayerLevelXpReqBase");
        PLAYER_LEVEL_XP_REQ_RATE = BaLandevoGameParameters.Get<float>("PlayerLevelXpReqRate");
        LgBaseClass.DebugLog("PLAYER_LEVEL_XP_REQ_BASE - " + PLAYER_LEVEL_XP_REQ_BASE);
        LgBaseClass.DebugLog("PLAYER_LEVEL_XP_REQ_RATE - " + PLAYER_LEVEL_XP_REQ_RATE);
    }

	/// <summary>
	/// Checks whether the gained experience would make the current player level up
	/// </summary>
	/// <returns>
	/// If player will level up
	/// </returns>
	/// <param name='experienceGained'>
	/// How much experience the player gained from a level
	/// </param>
    public static bool WillPlayerLevelUp(float experienceGained)
    {
        // Reads only, unlike HandleExperienceGain, which also saves the result.
        bool willLevelUp = false;
        
        BaDataPlayer.Start("Guest");
        currentExperience = BaDataPlayer.Experience;
        currentLevel = BaDataPlayer.Level;
        
        int levelReq = GetCurrentLevelReq();
        BaDataPlayer.Stop();
        
        int newExperience = currentExperience + Mathf.RoundToInt(experienceGained);
        if (newExperience >= levelReq)
        {
            willLevelUp = true;
        }
        return willLevelUp;
    }

	/// <summary>
	/// Use this to add experience for the current player. 
	/// </summary>
	/// <param name='experienceGained'>
	/// Amount of experience gained
	/// </param>
	public static void HandleExperienceGain(float experienceGained)
    {
		// Opens the Guest player record around the read and write; Stop at the end is needed to
		// close it.
		BaDataPlayer.Start("Guest");
        currentExperience = BaDataPlayer.Experience;
        currentLevel = BaDataPlayer.Level;

        levelUp = false;
        experienceToGive = experienceGained;

        int levelReq = GetCurrentLevelReq();
        int newExperience = currentExperience + Mathf.RoundToInt(experienceGained);
        if (newExperience >= levelReq)
        {
            levelUp = true;
            // The experience left over after the level-up is not stored; it is held in
            // experienceToGive for the caller, while the saved experience is reset to zero.
            newExperience -= levelReq;
            // Only one level is gained per call, even when the gain exceeds the requirement
            // several times over.
            BaDataPlayer.Level++;
            BaDataPlayer.Experience = 0;
            experienceToGive = newExperience;
        }
        else
        {
            BaDataPlayer.Experience = newExperience;
            experienceToGive = 0;
        }

        LgBaseClass.DebugLog("Current XP: " + BaDataPlayer.Experience + " needed to level " + levelReq);
		
		BaDataPlayer.Stop();
    }

	/// <summary>
	/// Gets how much experience is needed to level up
	/// </summary>
	/// <returns>
	/// Experience needed to level up
	/// </returns>
    public static int GetCurrentLevelReq()
    {
        currentLevel = BaDataPlayer.Level;
        // Requirement = floor(base * e^(rate * level)). For example, with base 100, rate 0.5 and
        // level 2, this gives floor(100 * 2.718) = 271.
        return Mathf.FloorToInt(PLAYER_LEVEL_XP_REQ_BASE * Mathf.Pow(2.718281828459f, PLAYER_LEVEL_XP_REQ_RATE * currentLevel));
    }
}
