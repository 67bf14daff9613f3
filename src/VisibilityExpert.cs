using System.Collections.Generic;
using UnityEngine;

/**
 * Keeps the AI's beliefs about the opponent's units up to date from what
 * its own units see, and finds the unit type the opponent focuses on.
 */
internal class VisibilityExpert : AbstractExpert
{
    private Dictionary<MobileUnit, EnemyUnit> knownUnits = new Dictionary<MobileUnit, EnemyUnit>();

    public VisibilityExpert(Blackboard blackboard) : base(blackboard) { }

    public override void run()
    {
        Player me = blackboard.read(Blackboard.Field.Me) as Player;
        Player opponent = blackboard.read(Blackboard.Field.Opponent) as Player;
        // A defeated opponent has no queue left to look at.
        if (opponent.production == null) return;

        HashSet<Unit> visibleUnits = VisibilityMonitor.getVisibleEnemyUnits(me);
        // Only units in the opponent's queue now are kept, so units switched out are forgotten.
        Dictionary<MobileUnit, EnemyUnit> lastKnownUnits = knownUnits;
        knownUnits = new Dictionary<MobileUnit, EnemyUnit>();
        List<EnemyUnit> enemyUnits = new List<EnemyUnit>();
        foreach (IUnit unit in opponent.production.units)
        {
            MobileUnit mobileUnit = unit as MobileUnit;
            if (mobileUnit == null)
            {
                continue;
            }
            EnemyUnit enemyUnit;
            if (!lastKnownUnits.TryGetValue(mobileUnit, out enemyUnit))
            {
                enemyUnit = new EnemyUnit(mobileUnit);
            }
            knownUnits[mobileUnit] = enemyUnit;
            if (visibleUnits.Contains(mobileUnit))
            {
                enemyUnit.setVisible(true);
                enemyUnit.setPosition(mobileUnit.transform.position);
                enemyUnit.JustSeen();
                if (!enemyUnit.isTypeKnown && VisibilityMonitor.canSeeType(me, mobileUnit))
                {
                    enemyUnit.setType(mobileUnit.unitType());
                }
            }
            else if (Time.time - enemyUnit.getLastSeen() > AIandUnitManager.TimeToRememberEnemyUnit)
            {
                // The last known position is kept.
                enemyUnit.setVisible(false);
            }
            enemyUnits.Add(enemyUnit);
        }
        blackboard.write(Blackboard.Field.EnemyUnits, enemyUnits.ToArray());
        blackboard.write(Blackboard.Field.OpponentUnitFocus, getUnitFocus(enemyUnits));
    }

    /// <summary>
    /// The type most known units have; null while no type is known.
    /// </summary>
    private object getUnitFocus(List<EnemyUnit> enemyUnits)
    {
        Dictionary<UnitType, int> typeCounts = new Dictionary<UnitType, int>();
        foreach (EnemyUnit enemyUnit in enemyUnits)
        {
            if (enemyUnit.isTypeKnown)
            {
                int count;
                typeCounts.TryGetValue(enemyUnit.type, out count);
                typeCounts[enemyUnit.type] = count + 1;
            }
        }
        object focus = null;
        int focusCount = 0;
        foreach (KeyValuePair<UnitType, int> typeCount in typeCounts)
        {
            if (typeCount.Value > focusCount)
            {
                focus = typeCount.Key;
                focusCount = typeCount.Value;
            }
        }
        return focus;
    }
}
