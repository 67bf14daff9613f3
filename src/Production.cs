/*
 * Runs a base's production loop over a fixed-size queue of units. Production and switching only
 * start when the LevelLoaded event triggers init. Each frame, currentProgress moves through the
 * slots, and its whole part is the slot being built. When the progress passes a slot whose unit is
 * not alive, that unit is spawned or refilled. A separate switch meter completes one queued type
 * change each time it reaches 1. switchList and switchPositions are parallel first-in, first-out
 * lists and must always be added to and removed from together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game;

/// <summary>
/// Unit queue that belongs to a base.
/// </summary>
public class Production : UnitQueue, EventObserver
{
    private const double switchHealthPenalty = 0.5;
    /// <summary>
    /// At a modifier of 1, one slot takes 10 seconds of game time.
    /// </summary>
    private const double PRODUCTION_PER_SECOND = 0.1;
    /// <summary>
    /// Measured in production points, so at the base rate the pause lasts 1.5 seconds.
    /// </summary>
    private const double PRODUCTION_PAUSE_BETWEEN_UNITS = 0.15;
    /// <summary>
    /// With no commander bonus or cheats, one switch takes 125 seconds.
    /// </summary>
    private const double SWITCH_PER_SECOND = 0.008;
    private const float SPAWN_DISTANCE_FROM_BASE = 1.05f;

    internal Player player;

    /// <summary>
    /// Ranges over [0, QUEUE_SIZE): the whole part is the slot index and the fraction is progress
    /// within that slot.
    /// </summary>
    private double currentProgress = 0;

    private IUnit currentUnit = null;
    private double pauseBeforeNextUnit = 0;
    private double currentSwitchProgress = 0;
    private IList<VirtualUnit> switchList = null;
    private IList<int> switchPositions = null;
    public Player controllingPlayer; // This must go through Player.
	private Events prodtrigger = Events.LevelLoaded;
	private bool hasTriggered=false;

	void Awake(){
		EventDispatcher.listenForEvent(prodtrigger, this);
	}

	public void onEvent(Events eventType)
	{
		init ();
		hasTriggered = true;
	}

	private void init()
	{
		currentProgress = 0;
		currentSwitchProgress = 0;
		switchList = new List<VirtualUnit>();
		switchPositions = new List<int>();
		// Copies the player that this client's MouseController controls;
		// IsProductionOfControllingPlayer compares against it.
		controllingPlayer = GameObject.Find ("Mouse control").GetComponent<MouseController> ().controllingPlayer;
		if (controllingPlayer == null) {
			Debug.LogError("Error: No controlling player in gameobject Mouse Control at Awake.");
		}
	}
	
    public override void switchUnit(VirtualUnit newUnit, int positionInQueue)
    {
        // Asking to switch a slot to the type it already has is ignored.
        if (units[positionInQueue].unitType() == newUnit.unitType())
        {
            return;
        }
        // Replaces any earlier pending switch for the same slot, so each slot has at most one
        // entry.
        for (int i = 0; i < switchPositions.Count; i++)
        {
            if (switchPositions[i] == positionInQueue)
            {
                switchList.RemoveAt(i);
                switchPositions.RemoveAt(i);
            }
        }
        // New requests join the end, and switchUnits always takes the first entry.
        switchList.Add(newUnit);
        switchPositions.Add(positionInQueue);
    }

    public void speedUpProgress()
    {
        // One full point moves progress into the next slot, which finishes the current slot at
        // once.
        addHealthToUnit(1);
    }

    public bool IsProductionOfControllingPlayer()
    {
	    return controllingPlayer == player;
    }

    public Vector3 getSpawnPosition()
    {
        Vector3 cameraPos = Camera.main.transform.position;
        // The camera position is flattened onto z = 0, the plane the base and units use.
        Vector3 point = new Vector3(cameraPos.x, cameraPos.y, 0);

        Vector3 pointRelativeToBase = (point - transform.position).normalized;
        // Candidates are tried in order: 1.05 units toward the camera, then the base center, then
        // a unit step rotated 90 degrees each way, then a unit step directly away from the camera.
        Vector3 positionSpawn = transform.position +
                                pointRelativeToBase*SPAWN_DISTANCE_FROM_BASE;

        if (!isPositionOccupied(positionSpawn))
        {
            return positionSpawn;
        }

        positionSpawn = transform.position;
        if (!isPositionOccupied(positionSpawn))
        {
            return positionSpawn;
        }

        Quaternion rotation = Quaternion.AngleAxis(90, Vector3.forward);
        positionSpawn = transform.position + rotation*pointRelativeToBase;
        if (!isPositionOccupied(positionSpawn))
        {
            return positionSpawn;
        }

        positionSpawn =
            transform.position + Quaternion.Inverse(rotation)*pointRelativeToBase;
        if (!isPositionOccupied(positionSpawn))
        {
            return positionSpawn;
        }

        positionSpawn = transform.position - pointRelativeToBase;
        if (!isPositionOccupied(positionSpawn))
        {
            return positionSpawn;
        }

        // If all fixed spots are taken, random points are tried within a radius that grows from 1
        // to 2.5 in steps of 0.1. The last point tried is returned even if it is still occupied.
        for (float radius = 1; radius <= 2.5f && isPositionOccupied(positionSpawn); radius += 0.1f)
        {
            positionSpawn = transform.position + (Vector3)(radius*UnityEngine.Random.insideUnitCircle);
        }
        return positionSpawn;
    }

    private bool isPositionOccupied(Vector3 position)
    {
        // Only living mobile units from this base's own queue count as blockers, within just under
        // one unit of distance.
        for (int i = 0; i < UnitQueue.QUEUE_SIZE; i++)
        {
            if (units[i].isAlive() && units[i] is MobileUnit &&
                Vector3.Distance(position, (units[i] as MobileUnit).transform.position) < 0.999)
            {
                return true;
            }
        }
        return false;
    }

    public override void setAvailableUnits(UnitType[] types)
    {
        base.setAvailableUnits(types);
		setUnits(types);
    }

	public void setUnits(UnitType[] types) {
		if (types == null || types.Length == 0) {
			return;
		}
		// Builds a fresh queue that repeats the given types in order, so types A and B fill the
		// slots A, B, A, B and so on. Null or empty input leaves the current queue untouched.
		units = new IUnit[UnitQueue.QUEUE_SIZE];
		for (int i = 0; i < UnitQueue.QUEUE_SIZE; i++)
		{
			units[i] = new VirtualUnit(types[i % types.Length], player);
		}
	}

	internal void Update () {

        if(!hasTriggered)
			return;

        updateProductionProgress();
        updateProductionSwitch();
    }

    internal double getProgress()
    {
        // During the pause after a unit completes, the displayed progress stays just short of the
        // end of the finished slot.
        if (pauseBeforeNextUnit > 0)
        {
            return Array.IndexOf(units, currentUnit) + 0.9999;
        }
        return currentProgress;
    }

    internal int getSwitchPosition()
    {
        if (switchPositions.Count > 0)
        {
            return switchPositions[0];
        }
        return -1;
    }

    internal bool isInSwitchQueue(int number)
    {
        for (int i = 0; i < switchPositions.Count; i++)
        {
            if (switchPositions[i] == number)
            {
                return true;
            }
        }
        return false;
    }

    internal double getSwitchProgress()
    {
        return currentSwitchProgress;
    }

    private void updateProductionProgress()
    {
        double delta = GameTime.deltaTime*PRODUCTION_PER_SECOND;
        // The boost modifier scales both normal progress and the time the pause takes to run out.
        delta *= PolygonProductionBoost.getModifier(player);
        if (pauseBeforeNextUnit > 0)
        {
            pauseBeforeNextUnit -= delta;
        }
        else
        {
            addHealthToUnit(delta);
        }
    }

    private void addHealthToUnit(double productionPoints)
    {
        // The slot index is taken before advancing, so completion is judged for the slot being
        // left.
        int currentUnitIndex = (int)currentProgress;
        currentProgress += productionPoints;
        // Wraps around, so progress just past the last slot continues at the start of the queue.
        if (currentProgress >= UnitQueue.QUEUE_SIZE)
        {
            currentProgress -= UnitQueue.QUEUE_SIZE;
        }

        currentUnit = units[currentUnitIndex];
        // A slot counts as complete once progress has moved to a different slot and this slot's
        // unit is not alive.
        if (unitCompleted())
        {
            if (currentUnit is VirtualUnit)
            {
                // Placeholder entries are replaced by a real unit spawned at getSpawnPosition and
                // linked to this production and player.
                currentUnit =
                    UnitFactory.spawn(currentUnit.unitType().ToString(), getSpawnPosition());
                (currentUnit as Unit).setProduction(this);
                (currentUnit as Unit).setPlayer(player);
                units[currentUnitIndex] = currentUnit;
            }
            (currentUnit as Unit).addHealth(1);
            // A pause is added only between differently typed neighbours, and never when a
            // Commander is on either side of the change.
            if (currentUnit.unitType() != units[(int)currentProgress].unitType() &&
                !(currentUnit is Commander) && !(units[(int) currentProgress] is Commander))
            {
                pauseBeforeNextUnit += PRODUCTION_PAUSE_BETWEEN_UNITS;
            }

            EventDispatcher.dispatch(Events.UnitProduced);
        }
        if (currentUnit is Unit && (currentUnit as Unit).isAlive())
        {
            // Slots whose unit is still alive are passed faster: at a modifier of 1 the total is
            // 0.1 plus 0.3, or 0.4 per second, so 2.5 seconds per slot.
            currentProgress += GameTime.deltaTime * PRODUCTION_PER_SECOND * 3;
            if (currentProgress >= UnitQueue.QUEUE_SIZE)
            {
                currentProgress -= UnitQueue.QUEUE_SIZE;
            }
        }
    }

    private bool unitCompleted()
    {
        return !currentUnit.isAlive() && currentUnit != units[(int) currentProgress];
    }

    private void updateProductionSwitch()
    {
        // Built from the base rate plus a per-second Commander bonus. Cheat mode multiplies it by
        // 20, for example 0.16 per second without commanders. The AI advantage is added after this
        // and is not scaled by frame time.
        double delta = GameTime.deltaTime * SWITCH_PER_SECOND;
        delta += GameTime.deltaTime * Commander.getBonus(numberOfCommanders(), player);
        if (CheatMode.isCheating(player))
        {
            delta *= 20;
        }
        if (player.isAI())
        {
            delta += AdvantageForAIPlayer.getSwitchAdvantage();
        }
        currentSwitchProgress += delta;
        // In setup mode a pending switch happens every frame. With nothing queued the meter is
        // reset, so progress does not build up while idle.
        if (currentSwitchProgress >= 1 || GameSetupMode.isInSetupMode())
        {
            if (switchList.Count == 0)
            {
                currentSwitchProgress = 0;
            }
            else
            {
                switchUnits();
            }
        }
    }

    private int numberOfCommanders()
    {
        int count = 0;
        foreach (IUnit unit in units)
        {
            // Only Commanders with health exactly 1 are counted.
            if (unit is Commander && (unit as Commander).getHealth() == 1)
            {
                count += 1;
            }
        }
        return count;
    }

    private void switchUnits()
    {
        // Always handles the oldest pending switch first.
        int queueIndex = switchPositions[0];
        IUnit leavingUnit = units[queueIndex];
        
        // Here we put the new unit in the queue.
        IUnit newUnit = switchList[0];
        units[queueIndex] = newUnit;

        if (numberOfCommanders() > 0)
        {
            // replace the new unit with the actual unit type as it was prior to the
            // switch which added the virtual unit to the queue.
            newUnit = UnitFactory.getNew(newUnit.unitType());
            (newUnit as Unit).setProduction(this);
            // Only with a fully built Commander does the slot hold a live unit of the new type at
            // once. Otherwise the slot keeps the placeholder and must be produced again.
            units[queueIndex] = newUnit;

            if (newUnit is MobileUnit)
            {
                double spawnHealth = Commander.getSwitchSpawnHealth(numberOfCommanders(), player);
                (newUnit as MobileUnit).addHealth(spawnHealth);
            }
            (newUnit as Unit).spawn();
        }
        switchPositions.RemoveAt(0);
        switchList.RemoveAt(0);
        leavingUnit.destroy();

        // Subtracting 1 carries any excess over to the next switch instead of losing it.
        currentSwitchProgress -= 1;
        // The UnitSwitched event is dispatched only for the local player's production.
        if (player.isLocalPlayer()){
            EventDispatcher.dispatch(Events.UnitSwitched);
        }
    }
}
