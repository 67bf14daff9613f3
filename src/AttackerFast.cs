using UnityEngine;

/// <summary>
/// Fast goes up by 33.3% speed per upgrade level.
/// Overall speed starts at 175% of the base speed.
/// </summary>
public class AttackerFast : AttackerUnit {

	public override float getSpeed() {
		// Each level adds 0.333, e.g. level 3 gives 1.75 + 0.999, about 2.75 times base speed.
		float upgradeBonus = getUpgradeLevel() * 3.33f * 0.1f;
        return base.getSpeed() * (1.75f + upgradeBonus);
    }

    protected override double getToughness() {
        return 100;
    }
}
