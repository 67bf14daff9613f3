using UnityEngine;

/// <summary>
/// The Commander is a non-combat unit that gives a bonus to attackers and
/// to other Commanders. Their knack for giving bonuses starts at an expressive 
/// 5% per nearby Commander, and each upgrade adds another 5%.
/// </summary>
public class Commander : Unit {

	private static double SWITCH_BONUS = 0.05;
	private const double UPGRADE_BONUS = 1;
	private const double UPGRADE_HEALTH_BONUS = 0.2;

    public static double getBonus(int numberOfCommanders, Player player)
    {
		int upgradeAmount = player.getUpgrades().getUpgradesForUnit(UnitType.Commander);
        // Every upgrade doubles the base rate again, e.g. 2 commanders at upgrade 1 give 2 * 0.05
        // * 2 = 0.2.
        double upgradeBonus = 1 + (upgradeAmount * UPGRADE_BONUS);
        return numberOfCommanders * SWITCH_BONUS * upgradeBonus;
    }

    /// <summary>
    /// Returns the health a commander should spawn with if it switches in
    /// </summary>
    /// <param name="numberOfCommanders"></param>
    /// <param name="player"></param>
    /// <returns></returns>
    public static double getSwitchSpawnHealth(int numberOfCommanders, Player player)
    {
        int upgradeAmount = player.getUpgrades().getUpgradesForUnit(UnitType.Commander);
        // e.g. with 3 commanders, 1 - 1/4 = 0.75, plus 0.2 per upgrade, capped at 1.
        double standbyPercentage = 1.0 / (numberOfCommanders + 1);
        double spawnHealth = 1.0 - standbyPercentage + (upgradeAmount * UPGRADE_HEALTH_BONUS);
        if (spawnHealth > 1)
            spawnHealth = 1;
        return spawnHealth;
    }
}
