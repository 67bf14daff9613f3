/*
 * A unit that adds upgrade progress for its player each frame while its health is above 0.99. It
 * does not call the base update, so it does not heal itself.
 */
using UnityEngine;

public class Upgrader : Unit
{
	private const float BONUS_PER_UPGRADER_UPGRADE = 0.1f;

    public Upgrader()
    {
    }
				
    protected override void unitUpdate()
    {
        if (health > 0.99) {
            float progress = GameTime.deltaTime;
            // Level 0 adds dt. Level 1 adds dt × (1 + 3.33 × 0.1), about 1.33 dt.
            progress += progress * (getUpgradeLevel() * 3.33f) * BONUS_PER_UPGRADER_UPGRADE;
			getPlayer().getUpgrades().addProgress(progress);
        }
    }
}
