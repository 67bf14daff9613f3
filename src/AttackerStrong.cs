using UnityEngine;

/// <summary>
/// Strong goes up by 0.67 firepower per upgrade level.
/// Overall firepower starts at 220%, because the higher original firepower.
/// </summary>
public class AttackerStrong : AttackerUnit {

    protected override double getFirepower() {
        // Each level adds 0.666 firepower, e.g. level 3 gives 2.2 + 1.998, about 4.2.
        double upgradeBonus = getUpgradeLevel() * 3.33 * 0.2;
        return 2.2 + upgradeBonus;
    }
}
