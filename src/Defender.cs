using UnityEngine;

/// <summary>
/// Defenders have a fixed movement speed, and 350 toughness.
/// Upgrading them adds toughness with each level.
/// </summary>
public class Defender : CombatUnit {

	public override float getSpeed() {
		// Fixed speed that ignores the base speed and upgrades.
		return 0.16000001f;
	}

    protected override double getToughness() {
        // The cast to int truncates, e.g. level 1 gives 3 * 25 = 75, so level 1 adds 75 toughness
        // and level 2 adds 150.
        int bonusToughness = (int)(getUpgradeLevel() * 3.33) * 25;
        return 350 + bonusToughness;
    }
}
