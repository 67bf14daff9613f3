/*
 * Keeps the player's unit production queue matched to a wanted list of unit types, making at most
 * one change per call to run. The wanted list comes from the blackboard: a counter list when an
 * opponent unit focus is set, otherwise a list for the current plan. run matches wanted entries
 * against the queue one occurrence at a time. It then asks Production to switch in the first
 * missing type that is available. switchToType picks the slot to overwrite, preferring slots whose
 * queued type is not in the wanted list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ProductionExpert : AbstractExpert
{

    private System.Random rand = new System.Random();
    /// <summary>
    /// Each plan list counts repeats: a type listed four times asks for four queue entries of that
    /// type, since run matches each entry against a separate queued unit.
    /// </summary>
    private readonly UnitType[] UNITS_RUSH = new UnitType[] { UnitType.AttackerFast, UnitType.AttackerFast, UnitType.AttackerFast, UnitType.AttackerFast };
    private readonly UnitType[] UNITS_STEAMROLLER = new UnitType[] { UnitType.AttackerStrong, UnitType.AttackerStrong, UnitType.AttackerStrong, UnitType.AttackerStrong, UnitType.AttackerStrong, UnitType.AttackerStrong, UnitType.AttackerStrong, UnitType.AttackerStrong, UnitType.AttackerStrong, UnitType.AttackerStrong };
    private readonly UnitType[] UNITS_TERRITORY = new UnitType[] { UnitType.AttackerFast, UnitType.AttackerFast, UnitType.AttackerFast, UnitType.AttackerFast, UnitType.AttackerRanged, UnitType.Defender };
    private readonly UnitType[] UNITS_SEARCHANDDESTROY = new UnitType[] { UnitType.Detector, UnitType.Detector, UnitType.AttackerFast, UnitType.AttackerFast, UnitType.AttackerStrong, UnitType.AttackerStrong, UnitType.AttackerRanged, UnitType.AttackerRanged, UnitType.AttackerRanged, UnitType.AttackerRanged };
    private readonly UnitType[] UNITS_DECEPTION = new UnitType[] { UnitType.Cloaker, UnitType.AttackerFast, UnitType.AttackerFast, UnitType.Detector, UnitType.AttackerRanged, UnitType.AttackerRanged };
    private readonly UnitType[] UNITS_WALL = new UnitType[] { UnitType.Defender, UnitType.Defender, UnitType.Defender, UnitType.Defender, UnitType.Defender, UnitType.Defender, UnitType.Defender, UnitType.AttackerRanged, UnitType.AttackerRanged, UnitType.AttackerRanged };
    /// <summary>
    /// Empty, so run finds nothing to match or switch and leaves the queue as it is.
    /// </summary>
    private readonly UnitType[] UNITS_NO_PLAN = new UnitType[] { };

    /// <summary>
    /// Counter lists, chosen by getCounterTypesNeeded from the opponent's focus type; they take
    /// precedence over any plan list.
    /// </summary>
    private readonly UnitType[] UNITS_AGAINST_FAST = new UnitType[] { UnitType.AttackerStrong, UnitType.AttackerStrong, UnitType.AttackerStrong, UnitType.AttackerStrong, UnitType.AttackerStrong };
    private readonly UnitType[] UNITS_AGAINST_STRONG = new UnitType[] { UnitType.Commander, UnitType.AttackerRanged, UnitType.AttackerRanged, UnitType.AttackerRanged, UnitType.AttackerRanged, UnitType.Defender, UnitType.Defender, UnitType.Defender, UnitType.Defender };
    private readonly UnitType[] UNITS_AGAINST_RANGED = new UnitType[] { UnitType.AttackerFast, UnitType.AttackerFast, UnitType.AttackerFast, UnitType.AttackerFast, UnitType.AttackerFast, UnitType.Cloaker };
    private readonly UnitType[] UNITS_AGAINST_DEFENDER = new UnitType[] { UnitType.Commander, UnitType.AttackerRanged, UnitType.AttackerRanged, UnitType.AttackerRanged, UnitType.AttackerRanged, UnitType.AttackerStrong, UnitType.AttackerStrong };

    public ProductionExpert(Blackboard blackboard) : base(blackboard) { }

    public override void run()
    {
        // Without a production queue there is nothing to inspect; myProduction and the methods
        // below rely on it being set.
        if ((blackboard.read(Blackboard.Field.Me) as Player).production == null) return;
        // If production is switching, stop so we don't switch it again
        if (isSwitching())
        {
            return;
        }
        // Get current units in queue
        List<UnitType> currentTypes = getCurrentTypes();
        // Update switch the next needed type to the queue
        UnitType[] typesNeeded = getTypesNeeded();
        // Needed types are visited in array order, and each match removes one queued occurrence,
        // so duplicates are counted. Example: UNITS_RUSH asks for four AttackerFast. With two
        // queued, the first two entries match, the third is missing and gets switched in, and the
        // loop stops.
        foreach (UnitType unit in typesNeeded)
        {
            // Noop if unit is already in the queue
            if (currentTypes.Contains(unit))
            {
                currentTypes.Remove(unit);
                continue;
            }

            // Switch unit if available
            if (myProduction().isUnitTypeAvailable(unit))
            {
                // Only one switch per call; later calls return early in isSwitching while the
                // switch position stays non-negative.
                switchToType(unit);
                break;
            }
        }
    }

    private bool isSwitching()
    {
        Player me = blackboard.read(Blackboard.Field.Me) as Player;
        if (me == null || me.production == null)
        {
            return false;
        }
        // run treats any non-negative switch position as a switch in progress.
        return me.production.getSwitchPosition() >= 0;
    }

    private List<UnitType> getCurrentTypes()
    {
        List<UnitType> units = new List<UnitType>();
        foreach (IUnit unit in myProduction().units)
        {
            units.Add(unit.unitType());
        }
        return units;
    }

    private UnitType[] getTypesNeeded()
    {
        if (blackboard.read(Blackboard.Field.OpponentUnitFocus) != null)
        {
            return getCounterTypesNeeded();
        }
        // Plan lists are consulted only when no opponent focus is recorded; a plan without its own
        // list gets UNITS_NO_PLAN.
        AI.Plan currentPlan = (AI.Plan)blackboard.read(Blackboard.Field.CurrentPlan);
        if (currentPlan == AI.Plan.Rush)
        {
            return UNITS_RUSH;
        }
        if (currentPlan == AI.Plan.Steamroller)
        {
            return UNITS_STEAMROLLER;
        }
        if (currentPlan == AI.Plan.Territory)
        {
            return UNITS_TERRITORY;
        }
        if (currentPlan == AI.Plan.SearchAndDestroy)
        {
            return UNITS_SEARCHANDDESTROY;
        }
        if (currentPlan == AI.Plan.Deception)
        {
            return UNITS_DECEPTION;
        }
        if (currentPlan == AI.Plan.Wall)
        {
            return UNITS_WALL;
        }
        return UNITS_NO_PLAN;
    }

    private UnitType[] getCounterTypesNeeded()
    {
        // Only four focus types have counter lists. Any other focus yields the empty list, so
        // nothing is produced even though the plan lists are skipped.
        UnitType opponentFocus = (UnitType)blackboard.read(Blackboard.Field.OpponentUnitFocus);
        if (opponentFocus == UnitType.AttackerFast)
        {
            return UNITS_AGAINST_FAST;
        }
        if (opponentFocus == UnitType.AttackerRanged)
        {
            return UNITS_AGAINST_RANGED;
        }
        if (opponentFocus == UnitType.AttackerStrong)
        {
            return UNITS_AGAINST_STRONG;
        }
        if (opponentFocus == UnitType.Defender)
        {
            return UNITS_AGAINST_DEFENDER;
        }
        return UNITS_NO_PLAN;
    }

    private void switchToType(UnitType type)
    {
        Player player = blackboard.read(Blackboard.Field.Me) as Player;
        VirtualUnit u = new VirtualUnit(type, player);
        // Slot choice by type: AttackerFast goes to the first replaceable slot, Defender and
        // Commander to the last, and every other type to a random one. A slot is replaceable when
        // its queued type is not in the wanted list. A wanted unit is displaced only when every
        // slot holds a wanted type and the fallback index is used.
        int switchPosition = 0;
        if (type == UnitType.AttackerFast)
        {
            switchPosition = getFirstAvailablePosition();
        }
        else if (type == UnitType.Defender || type == UnitType.Commander)
        {
            switchPosition = getLastAvailablePosition();
        }
        else
        {
            switchPosition = getAvailablePosition();
        }
        myProduction().switchUnit(u, switchPosition);
        Debug.Log("Switch to " + type + " at " + switchPosition);
    }

    private int getAvailablePosition()
    {
        // The upper bound of Next is exclusive, so the random draw covers indices 0 to QUEUE_SIZE
        // - 2. If that slot holds a wanted type, the search falls back to the first replaceable
        // slot.
        int r = rand.Next(0, UnitQueue.QUEUE_SIZE - 1);
        if (!isUnitNeeded(r))
        {
            return r;
        }
        return getFirstAvailablePosition();
    }

    private int getFirstAvailablePosition()
    {
        for (int i = 0; i < UnitQueue.QUEUE_SIZE; i++)
        {
            if (!isUnitNeeded(i))
            {
                return i;
            }
        }
        // Reached only when every slot holds a wanted type; slot 0 is then overwritten anyway.
        return 0;
    }

    private int getLastAvailablePosition()
    {
        for (int i = UnitQueue.QUEUE_SIZE - 1; i >= 0; i--)
        {
            if (!isUnitNeeded(i))
            {
                return i;
            }
        }
        // Same fallback at the other end: the last slot is overwritten when nothing is
        // replaceable.
        return UnitQueue.QUEUE_SIZE - 1;
    }

    private bool isUnitNeeded(int positionInQueue)
    {
        // This assumes the queue holds at least QUEUE_SIZE units, since every index up to that
        // size is read.
        UnitType type = myProduction().units[positionInQueue].unitType();
        // Membership only: a type listed once in the wanted list protects every queued unit of
        // that type, however many there are.
        return Array.IndexOf(getTypesNeeded(), type) >= 0;
    }

    private Production myProduction()
    {
        Player me = blackboard.read(Blackboard.Field.Me) as Player;
        return me.production;
    }

}
