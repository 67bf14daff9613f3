/*
 * Base for experts that steer the AI's own units, giving them shared access to the blackboard's
 * goal and goal-priority maps. getUnits and getActiveMobileUnits read the player stored under Me
 * and filter its production's units. The goal helpers read the dictionaries, change them in place
 * and write them back. Both dictionaries must already be on the blackboard, since no helper
 * creates them.
 */
using System.Collections.Generic;
using UnityEngine;

/**
 * Super class for all expert systems for controlling own unit types
 * incl. routing, special skill use and task execution.
 */
abstract class AbstractUnitControlExpert : AbstractExpert
{
    public AbstractUnitControlExpert(Blackboard blackboard)
        : base(blackboard)
    {
        // nothing more yet
    }

    protected IUnit[] getUnits()
    {
        Player player = blackboard.read(Blackboard.Field.Me) as Player;
        if (player.production != null)
        {
            return player.production.units;
        }
        // Null while the player has no production; getActiveMobileUnits turns that into an empty
        // list.
        return null;
    }

    protected List<MobileUnit> getActiveMobileUnits()
    {
        List<MobileUnit> mobileUnits = new List<MobileUnit>();
        IUnit[] units = getUnits();
        if (units != null)
        {
            for (int i = 0; i < units.Length; i++)
            {
                IUnit unit = units[i];
                if (unit is MobileUnit && unit.isAlive())
                    mobileUnits.Add(unit as MobileUnit);
            }
        }
        return mobileUnits;
    }

    protected AI.Goal getGoal(MobileUnit unit)
    {
        Dictionary<Unit, AI.Goal> unitGoals = blackboard.read(Blackboard.Field.Goals) as Dictionary<Unit, AI.Goal>;
        if (unitGoals.ContainsKey (unit)) {
			return unitGoals [unit];
		}
		// A unit with no entry is treated as stopped.
		return AI.Goal.Stop;
    }

    protected void setGoal(Unit unit, AI.Goal goal)
    {
        Dictionary<Unit, AI.Goal> unitGoals = blackboard.read(Blackboard.Field.Goals) as Dictionary<Unit, AI.Goal>;
        unitGoals[unit] = goal;
        blackboard.write(Blackboard.Field.Goals, unitGoals);
    }

    /// <summary>
    /// The flag is stored before the goal; both maps are the instances already on the blackboard,
    /// so the writes store the same references again.
    /// </summary>
    protected void setGoal(Unit unit, AI.Goal goal, bool priority)
    {
        Dictionary<Unit, bool> unitGoalPriorities = blackboard.read(Blackboard.Field.GoalPriority) as Dictionary<Unit, bool>;
        unitGoalPriorities[unit] = priority;
        setGoal(unit, goal);
        blackboard.write(Blackboard.Field.GoalPriority, unitGoalPriorities);
    }

    protected bool hasPriorityGoal(Unit unit)
    {
        Dictionary<Unit, bool> unitGoalPriorities = blackboard.read(Blackboard.Field.GoalPriority) as Dictionary<Unit, bool>;
        // A unit missing from the map has no priority.
        return (unitGoalPriorities.ContainsKey(unit) && unitGoalPriorities[unit]);
    }

    protected void clearPriorities()
    {
        Dictionary<Unit, bool> unitGoalPriorities = blackboard.read(Blackboard.Field.GoalPriority) as Dictionary<Unit, bool>;

        // Keys are copied first so entries can be overwritten without changing the collection
        // being enumerated; entries are reset to false, not removed.
        List<Unit> units = new List<Unit>(unitGoalPriorities.Keys);
        foreach (Unit unit in units)
        {
            unitGoalPriorities[unit] = false;
        }
            
        blackboard.write(Blackboard.Field.GoalPriority, unitGoalPriorities);
    }
}
