/*
 * Keeps a difficulty level in player preferences and turns it into a production bonus or penalty
 * for the AI. initialize loads it, with a default of -4, and clamps it to -8..13. Each win raises
 * it by one, each loss lowers it by two, and every change recomputes the advantage.
 */
using UnityEngine;

public class AdvantageForAIPlayer
{
    private const int MIN_DIFF = -8;
    private const int MAX_DIFF = 13;
    private const int START_DIFF = -4;
    
    // 3 is normal behavior (no change to any game param, no additional favorization)
    private const int NORMAL_LIMIT = 3;
    
    // impact of a difficulty step on production rates
    private const float PRODUCTION_PER_DIFF = 0.04f;

    private static int difficulty;
    private static float productionAdvantage;
	
	public static void initialize ()
	{
        difficulty = PlayerPrefs.GetInt ("dif", START_DIFF);
        
        if (difficulty < MIN_DIFF)
            difficulty = MIN_DIFF;
        
        if (difficulty > MAX_DIFF)
            difficulty = MAX_DIFF;
		
        calc ();
    }
	
    public static float getSwitchAdvantage ()
	{
        // Scales the frame's game-time delta, so the value adds up per second of game time rather
        // than per frame.
        return GameTime.deltaTime * 0.01f;
    }
    
    public static float getProductionAdvantage ()
	{
        return productionAdvantage;
    }
    
    public static void playerWon ()
	{
        difficulty++;
        PlayerPrefs.SetInt ("dif", difficulty);
        
        calc ();
    }

    public static void playerLost ()
	{
        difficulty -= 2;
        PlayerPrefs.SetInt ("dif", difficulty);
        
        calc ();
    }

    /// <summary>
    /// Levels 0 to 3 give no change. Above 3, each step adds 0.04, so 13 gives 0.4. Below 0 the
    /// level itself scales it, so -4 gives -0.16.
    /// </summary>
    private static void calc ()
	{
        productionAdvantage = 0;

        if (difficulty > NORMAL_LIMIT)
            productionAdvantage = (difficulty - NORMAL_LIMIT) * PRODUCTION_PER_DIFF;

        if (difficulty < 0)
            productionAdvantage = (difficulty) * PRODUCTION_PER_DIFF;
    }
}
