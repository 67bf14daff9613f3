/*
 * Assigns goals to the AI's mobile units under different strategies. Strategies derived from
 * AbstractStrategyExpert clear priorities and then run their own logic on each call.
 * DefaultStrategyExpert instead skips any unit that still has a priority goal.
 * DeceptionStrategyExpert alternates a spread-out deceive phase with a timed attack, and
 * RushStrategyExpert sends fast attackers at the enemy base once enough exist.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal abstract class AbstractStrategyExpert : AbstractUnitControlExpert
{
    public AbstractStrategyExpert(Blackboard blackboard) : base(blackboard) { }

    /// <summary>
    /// Sealed, so every derived strategy clears priorities before setting its own goals in
    /// runStrategy.
    /// </summary>
    public sealed override void run()
    {
        clearPriorities();
        runStrategy();
    }

    protected abstract void runStrategy();
}

internal class DeceptionStrategyExpert : AbstractStrategyExpert
{
    private List<MobileUnit> units;
    /// <summary>
    /// Starts far in the past, so the first call schedules an attack right away.
    /// </summary>
    private double nextAttackTime = -999;


    public DeceptionStrategyExpert(Blackboard blackboard) : base(blackboard) { }

    protected override void runStrategy()
    {
        // Each attack window lasts 20 seconds from nextAttackTime, and once it ends the next
        // attack is scheduled 10 to 100 seconds ahead. Example: at time 0 with a random value of
        // 0.5 the attack starts at 55 and runs until 75. At 75 a new start between 85 and 175 is
        // drawn.
        if (GameTime.timeElapsed >= nextAttackTime + 20)
        {
            nextAttackTime = GameTime.timeElapsed + UnityEngine.Random.value * 90 + 10;
        }
        if (GameTime.timeElapsed >= nextAttackTime)
        {
            attack();
        }
        else
        {
            deceive();
        }
    }

    private void deceive()
    {
        units = getActiveMobileUnits();
        bool sentCapturer = false;
        bool sentAssault = false;
        bool sentCloaker = false;
        // Roles depend on list order. The first Cloaker groups, and the first unit to take the
        // capturer role blocks later AttackerFast units from it. The first remaining combat unit
        // assaults. Half health is checked before the AttackerFast and CombatUnit rules, so a
        // wounded unit earlier in the list takes the capturer role even when it withdraws.
        foreach (Unit unit in units)
        {
            if (unit is Detector)
            {
                setGoal(unit, AI.Goal.Explore, true);
            }
            else if (unit is Cloaker)
            {
                if (sentCloaker)
                {
                    setGoal(unit, AI.Goal.Explore, true);
                }
                else
                {
                    setGoal(unit, AI.Goal.Group, true);
                    sentCloaker = true;
                }
            }
            else if (unit.getHealth() < 0.5)
            {
                if (isNearEnemy(unit))
                {
                    setGoal(unit, AI.Goal.Withdraw, true);
                }
                else
                {
                    setGoal(unit, AI.Goal.Capture, true);
                }
                sentCapturer = true;
            }
            else if (unit is AttackerFast && !sentCapturer)
            {
                setGoal(unit, AI.Goal.Capture, true);
                sentCapturer = true;
            }
            else if (unit is CombatUnit && !sentAssault)
            {
                setGoal(unit, AI.Goal.StealthAssault, true);
                sentAssault = true;
            }
            else
            {
                setGoal(unit, AI.Goal.Explore, true);
            }
        }
    }

    private bool isNearEnemy(Unit unit)
    {
        EnemyUnit[] enemyUnits = blackboard.read(Blackboard.Field.EnemyUnits) as EnemyUnit[];
        foreach (EnemyUnit enemyUnit in enemyUnits)
        {
            // Every enemy entry is checked, whether visible or not.
            if (distance(unit, enemyUnit) < 3)
            {
                return true;
            }
        }
        return false;
    }

    private float distance(Unit first, EnemyUnit second)
    {
        return Vector3.Distance(first.transform.position, second.getPosition());
    }

    private bool hasVisibleEnemies()
    {
        EnemyUnit[] enemies = blackboard.read(Blackboard.Field.EnemyUnits) as EnemyUnit[];
        if (enemies == null)
        {
            return false;
        }
        for (int i = 0; i < enemies.Length; i++)
        {
            if (enemies[i].visible() == true)
            {
                return true;
            }
        }
        return false;
    }

    private void attack()
    {
        units = getActiveMobileUnits();
        foreach (Unit unit in units)
        {
            // Combat units above 0.1 health intercept; all others, including weak combat units,
            // group.
            if (unit is CombatUnit && unit.getHealth() > 0.1f)
            {
                setGoal(unit, AI.Goal.Intercept, true);
            }
            else
            {
                setGoal(unit, AI.Goal.Group, true);
            }
        }
    }
}

internal class DefaultStrategyExpert : AbstractUnitControlExpert
{

    private List<MobileUnit> units;
    private EnemyUnit[] enemyUnits;

    public DefaultStrategyExpert(Blackboard blackboard) : base(blackboard) { }

    public override void run()
    {
        units = getActiveMobileUnits();
        enemyUnits = blackboard.read(Blackboard.Field.EnemyUnits) as EnemyUnit[];
        MobileUnit bestDefender = null;
        for (int i = 0; i < units.Count; i++)
        {
            MobileUnit unit = units[i];
            // Units with a priority goal are left alone and are not considered for base defence.
            if (hasPriorityGoal(unit))
            {
                continue;
            }

            // Defender choice runs before the goal rules, so the chosen unit's goal from this loop
            // is replaced by Defend at the end. A unit must score above 0 to beat the null start.
            if (suitableForBaseDefence(unit) > suitableForBaseDefence(bestDefender))
            {
                bestDefender = unit;
            }
            if (unit.getHealth() < 0.2)
            {
                setGoal(unit, AI.Goal.Withdraw);
                continue;
            }
            if (unit is Detector || unit is Cloaker)
            {
                setGoal(unit, AI.Goal.Explore);
                continue;
            }
            if (hasVisibleEnemies())
            {
                setGoal(unit, AI.Goal.Intercept);
                continue;
            }
            if (unit is AttackerUnit)
            {
                setGoal(unit, AI.Goal.Capture);
                continue;
            }
            setGoal(unit, AI.Goal.Explore);
        }
        // Defend is assigned only when more than two units are active.
        if (bestDefender != null && units.Count > 2)
        {
            setGoal(bestDefender, AI.Goal.Defend);
        }
    }

    private int suitableForBaseDefence(MobileUnit unit)
    {
        if (unit == null)
        {
            return 0;
        }

        // Example: a Defender at full health 3.7 units from base scores 100 + 100 - 30 = 170. An
        // AttackerStrong at half health 8 units away scores 50 + 30 - 80 = 0 and cannot beat the
        // null start.
        int score = (int)(unit.getHealth() * 100);

        // Prefer defenders:
        if (unit is Defender)
        {
            score += 100;
        }

        // Secondary backup is strong attackers
        if (unit is AttackerStrong)
        {
            score += 30;
        }

        Player player = blackboard.read(Blackboard.Field.Me) as Player;
        // Penalty for being far away from the base
        double distance = (player.getBaseNode().transform.position - unit.transform.position).magnitude;
        score -= ((int)distance) * 10;

        return score;
    }

    private bool hasVisibleEnemies()
    {
        // Reads the enemy array cached by run, so run must have set it first.
        for (int i = 0; i < enemyUnits.Length; i++)
        {
            if (enemyUnits[i].visible() == true)
            {
                return true;
            }
        }
        return false;
    }
}

internal class RushStrategyExpert : AbstractStrategyExpert
{
    private List<MobileUnit> units;
    private EnemyUnit[] enemyUnits;
    private bool isRushingNow = false;

    public RushStrategyExpert(Blackboard blackboard) : base(blackboard) { }

    protected override void runStrategy()
    {
        units = getActiveMobileUnits();
        int nFastUnitsAlive = 0;
        foreach (Unit u in units)
        {
            if (u is AttackerFast)
            {
                nFastUnitsAlive++;
            }
        }
        // isRushingNow latches: it turns on with 3 or more fast attackers, or with 9 or more units
        // after 20 seconds. It stays on until no fast attacker is left. Example: 10 units at 25
        // seconds with 2 fast attackers starts a rush, and strong attackers join it.
        if (nFastUnitsAlive == 0)
        {
            isRushingNow = false;
        }
        else if (nFastUnitsAlive >= 3 || (units.Count >= 9 && GameTime.timeElapsed > 20f))
        {
            isRushingNow = true;
        }

        foreach (MobileUnit unit in units)
        {
            if (unit is AttackerFast)
            {
                if (isRushingNow)
                {
                    setGoal(unit, AI.Goal.StealthAssault, true);
                }
                else if (nFastUnitsAlive < 3 && units.Count > 1)
                {
                    // Without a rush, fewer than 3 fast attackers pull back unless the fast
                    // attacker is the only unit; other unit types get no goal here.
                    setGoal(unit, AI.Goal.Withdraw, true);
                }
            }
            else if (isRushingNow && nFastUnitsAlive < 3 && unit is AttackerStrong)
            {
                setGoal(unit, AI.Goal.Assault, true);
            }
        }
    }
}
