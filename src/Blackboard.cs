/*
 * Shared key-value store, keyed by the Field enum, through which the AI's experts exchange state.
 * Values are stored as plain objects, so readers cast them back and get null for a missing key or
 * a wrong type; the typed readers turn that into 0.
 */
using System.Collections.Generic;

/**
 * Blackboard for communication between expert systems.
 * Simple key value store.
 */
class Blackboard
{
    private Dictionary<Blackboard.Field, object> blackboard;

    internal Blackboard()
    {
        blackboard = new Dictionary<Blackboard.Field, object>();
    }

    internal object read(Field field)
    {
		if (blackboard.ContainsKey(field)) {
			return blackboard[field];
		}
		return null;
    }

    /// <summary>
    /// Overwrites any existing value, so the last writer wins.
    /// </summary>
    internal void write(Field field, object val)
    {
        if (blackboard.ContainsKey(field))
        {
            blackboard[field] = val;
        }
        else
        {
            blackboard.Add(field, val);
        }
    }

    /// <summary>
    /// A value of another type, such as an int, also gives 0 because the cast to double? fails.
    /// </summary>
    internal double readDouble(Field field)
    {
        double? d = read(field) as double? ;
        if (d == null)
        {
            return 0;
        }
        else
        {
            return (double)d;
        }
    }

    internal void writeDouble(Field field, double val)
    {
        write(field, val);
    }
    
    internal int readInt(Field field)
	{
		int? d = read(field) as int? ;
		if (d == null) {
			return 0;
		} else {
			return (int)d;
		}
	}
	
	internal void writeInt(Field field, int val)
	{
		write(field, val);
	}

    internal enum Field
    {
        Me = 0,
        EnemyBase = 1,
        CurrentPlan = 2,
        Polygons = 3,
        EnemyUnits = 4,
        Goals = 5,
        GoalPriority = 6,
        Areas = 7,
        UnexploredAreas = 8,
        OpponentUnitFocus = 9,
        Opponent = 10
    }
}
