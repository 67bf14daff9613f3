using UnityEngine;

/// <summary>
/// A class for storing the units a player has queued up
/// </summary>
public class UnitQueue : MonoBehaviour, EventObserver {

    /// <summary>
    /// How long the queue is, and by extension, the max capacity
    /// </summary>
    public const int QUEUE_SIZE = 10;

    /// <summary>
    /// The actual array of units that are in the queue
    /// </summary>
    [HideInInspector]
    public IUnit[] units;

    /// <summary>
    /// A list specifying what unit types can be used
    /// </summary>
    private UnitType[] availableUnits;

    private Game.Events trigger = Game.Events.LevelLoaded;

	void Awake() {
        Game.EventDispatcher.listenForEvent(trigger, this);
    }

    public void onEvent(Game.Events eventType) {
        init();
    }

    /// <summary>
    /// Get the unit at the specified place in the queue
    /// </summary>
    /// <param name="number"></param>
    /// <returns></returns>
    public IUnit getUnit(int number)
    {
        // Lazily built the first time it is used if the LevelLoaded event has not fired yet.
        if (units == null)
        {
            init();
        }
        return units[number];
    }

    private void init()
    {
        // Keeps a queue that is already filled; only a missing, empty, or unfilled queue gets the
        // defaults.
        if (units == null || units.Length == 0 || units[0] == null)
        {
            units = defaultQueueSetup();
        }
    }


    /// <summary>
    /// Switches out the unit in the given location with the given new unit
    /// </summary>
    /// <param name="newUnit"></param>
    /// <param name="positionInQueue"></param>
    public virtual void switchUnit(VirtualUnit newUnit, int positionInQueue)
    {
        IUnit toSwitch = units[positionInQueue];
        units[positionInQueue] = newUnit;
        // The old unit is destroyed only after it has been replaced, so the slot is never left
        // holding a destroyed unit.
        toSwitch.destroy();
    }

    /// <summary>
    /// Returns all the types of all units in the queue
    /// </summary>
    /// <returns></returns>
    public UnitType[] getUnitTypes()
    {
        UnitType[] types = new UnitType[QUEUE_SIZE];
        // Assumes units holds QUEUE_SIZE entries that are all non-null.
        for (int i = 0; i < QUEUE_SIZE; i++)
            types[i] = units[i].unitType();
        return types;
    }

    /// <summary>
    /// Sets up available unit-types
    /// </summary>
    /// <param name="unitTypes"></param>
    public virtual void setAvailableUnits(UnitType[] unitTypes)
    {
        availableUnits = unitTypes;
    }

    /// <summary>
    /// Returns whether or not with the current units switching units are allowed
    /// </summary>
    /// <returns></returns>
    public bool canSwitchUnits() {
        // Switching requires a choice of at least two types; null or a single type disables it.
        return availableUnits != null && availableUnits.Length > 1;
    }

    /// <summary>
    /// Replace all units that are not available with correct sort of units
    /// </summary>
    public void resetUnavailableUnits() {
        if (units == null || units.Length == 0) {
            units = new IUnit[QUEUE_SIZE];
        }
        // Replacements cycle through the available types in order, e.g. with [Fast, Strong] three
        // bad slots become Fast, Strong, Fast.
        int availableUnitsIndex = 0;
        for (int i = 0; i < QUEUE_SIZE; i++) {
            if (units[i] == null || !isUnitTypeAvailable(units[i].unitType())) {
                // Throws if availableUnits is null or empty, so setAvailableUnits must be called
                // first.
                units[i] = new VirtualUnit(availableUnits[availableUnitsIndex],
                    null);
                availableUnitsIndex = (availableUnitsIndex + 1) %
                    availableUnits.Length;
            }
        }
    }

    /// <summary>
    /// Tells whether a unit can be spawned from a virtual unit
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool isUnitTypeAvailable(UnitType type)
    {
        // When no restriction has been set, every type counts as available.
        if (availableUnits == null || availableUnits.Length == 0)
            return true;
        foreach (UnitType availableType in availableUnits)
            if (availableType == type)
                return true;
        return false;
    }

    /// <summary>
    /// Adds a unit to the queue, replacing the first stand-in unit if there is one
    /// </summary>
    /// <param name="unit"></param>
    public void addUnit(Unit unit)
    {
        if (units == null)
            init();
        for (int i = 0; i < QUEUE_SIZE; i++)
        {
            // Real units take the first empty or virtual slot; when all ten slots hold real units,
            // the new unit is silently dropped.
            if (units[i] == null || units[i] is VirtualUnit)
            {
                units[i] = unit;
                return;
            }
        }
    }

    /// <summary>
    /// Sets up the units that are currently in use by default
    /// </summary>
    /// <returns></returns>
    private IUnit[] defaultQueueSetup()
    {
        // The default queue holds exactly QUEUE_SIZE (10) entries, one per index below.
        IUnit[] defaultUnits = new IUnit[QUEUE_SIZE];
        defaultUnits[0] = new VirtualUnit(UnitType.AttackerFast, null);
		defaultUnits[1] = new VirtualUnit(UnitType.AttackerStrong, null);
        defaultUnits[2] = new VirtualUnit(UnitType.AttackerRanged, null);
        defaultUnits[3] = new VirtualUnit(UnitType.Detector, null);
        defaultUnits[4] = new VirtualUnit(UnitType.Defender, null);
        defaultUnits[5] = new VirtualUnit(UnitType.Upgrader, null);
        defaultUnits[6] = new VirtualUnit(UnitType.Upgrader, null);
        defaultUnits[7] = new VirtualUnit(UnitType.Upgrader, null);
        defaultUnits[8] = new VirtualUnit(UnitType.Cloaker, null);
        defaultUnits[9] = new VirtualUnit(UnitType.Commander, null);
        return defaultUnits;
    }
}
