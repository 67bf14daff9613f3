using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Singleton for containing references to all types of units in the game
/// </summary>
public class UnitFactory : MonoBehaviour, EventObserver {
    /// <summary>
    /// Prefabs for all types of units. These will be instantiated in the lab, but not in the game. All actual units in-game are files
    /// </summary>
    public Unit[] unitPrefabs;
    private static UnitFactory singleton;
    private static Texture[] icons;
    /// <summary>
    /// Maps each prefab's concrete class to its UnitType, where the type value is the prefab's
    /// index in unitPrefabs.
    /// </summary>
    private static IDictionary<System.Type, UnitType> classTypes;

    private Game.Events trigger = Game.Events.LevelLoaded;

    void Awake()
    {
        Game.EventDispatcher.listenForEvent(trigger, this);
    }

	public void onEvent(Game.Events eventType) {
		// Unity's overloaded null check is true for a destroyed component, so a stale observer
		// unregisters itself instead of running init.
		if (this != null) {
			init();
		}
		else {
			Game.EventDispatcher.remove(trigger, this);
		}
	}	

    /// <summary>
    /// unitPrefabs must be ordered to match the UnitType enum values, because both the
    /// index-to-type cast and getIcon depend on that order.
    /// </summary>
    internal void init()
    {
        singleton = this;
        classTypes = new Dictionary<System.Type, UnitType>();
        icons = new Texture[unitPrefabs.Length];
        for (int i = 0; i < unitPrefabs.Length; i++)
        {
            // Each icon comes from a throwaway deactivated instance of the prefab; two prefabs
            // with the same class make Add throw.
            icons[i] = getNew(i).GetComponent<Renderer>().material.mainTexture;
            classTypes.Add(unitPrefabs[i].GetType(), (UnitType)i);
        }
    }

    /// <summary>
    /// Returns how many types of units there are
    /// </summary>
    /// <returns></returns>
    public static int numberOfTypes()
    {
        return singleton.unitPrefabs.Length;
    }

    /// <summary>
    /// Instantiate a new unit of the given type.
    /// </summary>
    /// <param name="unitType">type to be instantiated</param>
    /// <returns>the instantiated unit</returns>
    public static Unit getNew(UnitType unitType)
    {
        return getNew((int)unitType);
    }

    /// <summary>
    /// Instantiate a new unit based on an integer
    /// </summary>
    /// <param name="unitType">type to be instantiated</param>
    /// <returns>the instantiated unit, deactivated</returns>
    public static Unit getNew(int unitType)
    {
        // An index outside unitPrefabs throws, and calling this before init has run fails because
        // singleton is unset.
        Unit loaded = singleton.unitPrefabs[unitType];
        Unit unit = Instantiate<Unit>(loaded);
        unit.gameObject.SetActive (false);
        return unit;
    }

    /// <summary>
    /// Get the icon for a type of unit, based on int
    /// </summary>
    /// <param name="unitType">the type in question</param>
    /// <returns></returns>
    public static Texture getIcon(int unitType)
    {
        return icons[unitType];
    }

    /// <summary>
    /// Spawns an instance of the given string (i.e "AIDetector") in the
    /// specified position.
    /// </summary>
    /// <param name="unitString">Unit to spawn</param>
    /// <param name="position">world position</param>
    /// <returns>The instantiated class object</returns>
    public static Unit spawn(string unitString, Vector3 position)
    {
        // Spawn the unit
        GameObject unitObject = PhotonNetwork.Instantiate(
            unitString,
            position,
            Quaternion.Euler(90, 0, 0),
            0
        );
        // Get the class object from the prefab
        Unit instantiatedUnit = unitObject.GetComponent<Unit>();
        return instantiatedUnit;
    }

    /// <summary>
    /// Returns the unit type of the given unit
    /// </summary>
    /// <param name="unit">unit to check for type</param>
    /// <returns></returns>
    public static UnitType typeOf(Unit unit)
    {
        if (unit != null)
        {
            if (classTypes.ContainsKey(unit.GetType()))
            {
                return classTypes[unit.GetType()];
            }
            // Falls back one level to the base class, so a subclass of a registered unit type
            // resolves to its parent's type; deeper inheritance does not match.
            if (classTypes.ContainsKey(unit.GetType().BaseType))
            {
                return classTypes[unit.GetType().BaseType];
            }
        }
        // Returning a unit for safety
        return UnitType.AttackerStrong;
    }
}
