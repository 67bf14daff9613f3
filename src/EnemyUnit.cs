using System;
using UnityEngine;

/**
 * Wrapper class to store AI-internal beliefs of
 * existence of units (own ones and opponents).
 */
class EnemyUnit
{
	// last known position. Should be uses for vision
	// computation and if unit is invisible and there
	// had not been updates.
	private Vector3 position;

	// True iff unit was recognized to be visible
	private bool isVisible;
	
	// Unit instance given to access attributes in this
	// architecture. Must *not* be used to initiate
	// actions by the AI!
	private MobileUnit unit;
	
	// Type of unit if known, else -1, cf. isTypeKnown
	internal UnitType type;
	
	// True iff type is known
	internal bool isTypeKnown;

	// Time of last sensing of the unit by team mates
	private float lastSeen;
	
	/// <summary>
	/// The type starts at -1, which means unknown until setType is called. The unit must not be
	/// null.
	/// </summary>
	internal EnemyUnit(MobileUnit unit)
	{
		isVisible = false;
		isTypeKnown = false;
		type = (UnitType) (-1);
		this.unit = unit;
		this.position = unit.transform.position;
		// Uses Time.time, not GameTime, so the time keeps running while the game is paused.
		this.lastSeen = Time.time;
	}

	internal float getLastSeen() {
		return lastSeen;
	}

	internal void JustSeen() {
		lastSeen = Time.time;
	}
	
	internal MobileUnit getUnitInstance()
	{
		return unit;
	}
	
	internal Vector3 getPosition()
	{
		return position;
	}

	internal void setPosition(Vector3 position)
	{
		this.position = position;
	}

	internal bool visible()
	{
		return isVisible;
	}
	
	internal void setVisible(bool visible)
	{
		isVisible = visible;
	}
	
	/// <summary>
	/// Knowing the type also means the unit counts as visible.
	/// </summary>
	internal void setType(UnitType type)
	{
		this.type = type;
		isTypeKnown = true;
		isVisible = true;
	}
	
	/**
	 * Hit me!
	 */
	internal void attackWith(MobileUnit myUnit)
	{
		if (isVisible && unit != null && unit.isAlive())
			myUnit.setTarget(unit);
		else
			myUnit.setDestination(position);
	}
}
