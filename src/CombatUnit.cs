using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Attacker and Defender inherit from this class.
/// Subclasses need to implement getToughness and getFirepower to do something
/// meaningful. Should a toughness be 100, and default firepower 1, a unit
/// can hold up 100 damage/second, over a second directly, and while attacking.
/// </summary>
public abstract class CombatUnit : SuppliedUnit {

    // Damage in second an enemy does to the unit if it doesn't have
    // opposite firepower/toughness.
    private static double BASE_DAMAGE_PER_SEC = 0.1;

    /// <summary>
    /// The advantage of defenders against attackers
    /// </summary>
    protected static double DEFAULT_ADVANTAGE = 0.4;
    private const float FLANKING_EXTRA_DAMAGE = 1;
    private const float MIN_FLANKING_ANGLE = 90;
    private List<CombatUnit> enemiesTouching = new List<CombatUnit>();

    void OnCollisionStay(Collision collision)
    {
        Unit collidedUnit = collision.gameObject.GetComponent<Unit>();
        if (collidedUnit != null && isHostile(collidedUnit))
        {
            if (collidedUnit is CombatUnit)
            {
                // Every contact frame refreshes the touching list so flanking and isFighting stay
                // current.
                if (!enemiesTouching.Contains(collidedUnit as CombatUnit))
                    enemiesTouching.Add(collidedUnit as CombatUnit);
                // Damage is applied in both directions on each contact frame; when both units
                // report the collision, each hit happens twice.
                fight (collidedUnit as CombatUnit);
            }
            else if (collidedUnit is MobileUnit)
            {
                // Non-combat mobile units only take damage and give none back.
                harmNonCombatUnit(collidedUnit as MobileUnit);
            }
        }
    }

	protected override void unitUpdate() {
		base.unitUpdate();
		for (int i = 0; i < enemiesTouching.Count; i++) {
			if (enemiesTouching [i] == null ||
				!enemiesTouching [i].gameObject.activeSelf ||
				(enemiesTouching [i].transform.position - transform.position).magnitude > 1.01f) {
				// Removing at i skips the next entry for this frame; contacts farther than 1.01
				// apart are dropped.
				enemiesTouching.RemoveAt (i);
			}
		}
	}

    /// <summary>
    /// Unit engages in combat with the other unit
    /// </summary>
    /// <param name="enemy">the combat unit to fight against</param>
    private void fight(CombatUnit enemy)
    {
        // Scaled by fixed timestep and game speed because collision stay runs in physics steps.
        double baseDamage = BASE_DAMAGE_PER_SEC
            * UnityEngine.Time.fixedDeltaTime * GameTime.getSpeed();
        double myFirePower = getFirepower();
        double enemyFirePower = enemy.getFirepower();
        if (this is ICombatUnitSpecialized)
            myFirePower = (this as ICombatUnitSpecialized).getFirepowerAgainst(enemy);
        if (enemy is ICombatUnitSpecialized)
            enemyFirePower = (enemy as ICombatUnitSpecialized).getFirepowerAgainst(this);
        // Calculate how much damage the unit does and towards what
        this.damage(baseDamage * enemyFirePower);
        enemy.damage(baseDamage * myFirePower);
    }

    private void harmNonCombatUnit(MobileUnit enemy)
    {
        double baseDamage = BASE_DAMAGE_PER_SEC * GameTime.deltaTime;
        enemy.damage(baseDamage);
    }

    /// <summary>
    /// Causes some amount of damage to the unit
    /// </summary>
    /// <param name="amount">how much to take</param>
    public override void damage(double amount)
    {
        // Toughness 100 leaves damage unchanged; 350 cuts it to about 0.29 times, 40 raises it to
        // 2.5 times.
        amount *= 100 / getToughness();
        float flanked = isFlanked();
        // e.g. two enemies 135 degrees apart give flank 0.5 and 1.5 times damage; directly
        // opposite enemies give 2 times.
        if (flanked > 0)
            amount *= 1 + FLANKING_EXTRA_DAMAGE * flanked;
        base.damage(amount);
    }

    /// <summary>
    /// Firepower determines how much damage a unit does to an enemy
    /// </summary>
    /// <returns>default firepower</returns>
    protected virtual double getFirepower()
    {
        return 1.0;
    }

    /// <summary>
    /// Toughness determines how much damage the unit can negate
    /// </summary>
    /// <returns></returns>
    protected virtual double getToughness()
    {
        return 100;
    }

    /// <summary>
    /// Returns whether or not the unit is fighting
    /// </summary>
    /// <returns></returns>
    protected bool isFighting()
    {
        return enemiesTouching.Count > 0;
    }

    private float isFlanked()
    {
        float maxFlank = 0;
        for (int i = 0; i < enemiesTouching.Count; i++)
        {
            CombatUnit enemy1 = enemiesTouching[i];
            for (int j = i + 1; j < enemiesTouching.Count; j++)
            {
                CombatUnit enemy2 = enemiesTouching[j];
                float flanking = areFlanking(enemy1, enemy2);
                if (flanking > maxFlank)
                    maxFlank = flanking;
            }
        }
        return maxFlank;
    }

    private float areFlanking(CombatUnit enemy1, CombatUnit enemy2)
    {
        if (enemy1 == null || enemy2 == null)
            return 0;
        Vector3 pos1 = enemy1.transform.position - transform.position;
        Vector3 pos2 = enemy2.transform.position - transform.position;
        float angle = Vector3.Angle(pos1, pos2);
        // Enemies less than 90 degrees apart do not flank.
        if (angle < MIN_FLANKING_ANGLE)
            return 0;
        else
            return (angle - MIN_FLANKING_ANGLE) / MIN_FLANKING_ANGLE;
    }
}
