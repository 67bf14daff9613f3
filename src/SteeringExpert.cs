/*
 * Moves the AI's mobile units toward the goal each one has been given, steering one unit per
 * action at a rate capped by actionsPerSecond. run throttles by Time.time, and runOneAction
 * advances a round-robin index over the active units. steerUnit then turns that unit's goal into a
 * destination or attack order. Several behaviours first try makeWayForFriend, so two friends
 * heading into each other sidestep instead. State kept across actions includes the capture
 * assignments, the current explorer and its destination, and follower lists rebuilt on each full
 * pass.
 */
using System;
using System.Collections.Generic;
using Map;
using UnityEngine;

internal class SteeringExpert : AbstractUnitControlExpert
{

    /// <summary>
    /// A leader with 1 or 2 followers earns a bonus in getBestLeader; one with more than this many
    /// loses a point per follower.
    /// </summary>
    public const int maxFollowers = 3;

    /// <summary>
    /// Seconds between actions; 0 lets an action run on any frame where Time.time has advanced
    /// since the last one.
    /// </summary>
    internal float timeBetweenActions;
    private float lastActionTime = 0;
    /// <summary>
    /// Round-robin index into units; it is advanced before use, so between actions it points at the
    /// unit steered last.
    /// </summary>
    private int nextUnitToMove = 0;
    /// <summary>
    /// Each capturing unit maps to the polygon it was sent to. No two keys share a polygon, because
    /// getTargetPolygon skips polygons already present as values.
    /// </summary>
    private Dictionary<Unit, Polygon> unitToPolygon;
    /// <summary>
    /// Refreshed by runOneAction; getBestLeader and getNearestFriend read this list rather than
    /// fetching their own.
    /// </summary>
    private List<MobileUnit> units;
    /// <summary>
    /// The unit last sent by exploreAwayFromOtherExplorer, kept with the target it was given so
    /// other explorers spread away from both.
    /// </summary>
    private MobileUnit explorer;
    private Vector3 explorerDestination;
    /// <summary>
    /// One accumulator shared by every unit checked in isCapturingPolygon, not one per unit.
    /// </summary>
    private float updateCaptureTime = 0f;

    public SteeringExpert(Blackboard blackboard, float actionsPerSecond) : base(blackboard)
    {
        this.unitToPolygon = new Dictionary<Unit, Polygon>();
        if (actionsPerSecond <= 0)
        {
            this.timeBetweenActions = 0;
        }
        else
        {
            // Example: 4 actions per second gives 0.25 seconds between actions.
            this.timeBetweenActions = 1 / actionsPerSecond;
        }
    }

    public override void run()
    {
        float time = Time.time;
        if (time - lastActionTime > timeBetweenActions)
        {
            runOneAction();
            lastActionTime = time;
        }
    }

    private void runOneAction()
    {
        units = getActiveMobileUnits();
        if (units.Count == 0)
        {
            return;
        }
        // The index is wrapped with the current count, so it stays valid when units die between
        // actions. Example with 3 units: 2 becomes 0, followers are cleared, and units[0] is
        // steered.
        nextUnitToMove = (nextUnitToMove + 1) % units.Count;
        if (nextUnitToMove == 0)
        {
            // Follower lists are emptied once per full pass, so group calls in the next pass
            // rebuild them and stale followers stop counting against a leader.
            units.ForEach(obj => obj.followers.Clear());
        }
        MobileUnit unitToSteer = units[nextUnitToMove];
        steerUnit(unitToSteer, getGoal(unitToSteer));
    }

    private void steerUnit(MobileUnit unit, AI.Goal goal)
    {
        switch (goal)
        {
            case AI.Goal.Stop:
                unit.setDestination(unit.transform.position);
                break;

            case AI.Goal.Assault:
                // Assault and StealthAssault both send the unit straight at the enemy base
                // position read from the blackboard.
                Node enemyBase = blackboard.read(Blackboard.Field.EnemyBase) as Node;
                unit.setDestination(enemyBase.transform.position);
                break;
            case AI.Goal.StealthAssault:
                Node enemyBase2 = blackboard.read(Blackboard.Field.EnemyBase) as Node;
                unit.setDestination(enemyBase2.transform.position);
                break;
            case AI.Goal.Defend:
                // A sidestep issued by makeWayForFriend replaces the move home for this action.
                if (makeWayForFriend(unit)) break;

                Player player = blackboard.read(Blackboard.Field.Me) as Player;
                Node baseNode = player.getBaseNode();
                unit.setDestination(baseNode.transform.position);

                break;
            case AI.Goal.Explore:
                steerExplore(unit);
                break;
            case AI.Goal.Intercept:
                EnemyUnit[] enemyUnits = blackboard.read(Blackboard.Field.EnemyUnits) as EnemyUnit[];
                EnemyUnit target = null;
                // target starts null, which scores 0, so an enemy wins only with a positive score,
                // and ties keep the earlier enemy. Example: an unknown-type enemy 15 units away
                // and far from our base scores 10 - 15 + 20 = 15 and is attacked. One 40 units
                // away scores -10, and the unit explores instead.
                foreach (EnemyUnit enemy in enemyUnits)
                {
                    if (suitableTarget(unit, enemy) > suitableTarget(unit, target))
                    {
                        target = enemy;
                    }
                }
                if (target != null)
                {
                    target.attackWith(unit);
                }
                else
                {
                    steerExplore(unit);
                }
                break;
            case AI.Goal.Group:
                group(unit);
                break;
            case AI.Goal.Withdraw:
                steerWithdraw(unit);
                break;
            case AI.Goal.Capture:
                // While isCapturingPolygon returns false the target is looked up again.
                // getTargetPolygon keeps the unit's assignment until that polygon is ours, so the
                // same destination is usually reissued.
                if (!isCapturingPolygon(unit))
                {
                    Polygon targetPolygon = getTargetPolygon(unit);
                    // getTargetPolygon may return null when no uncontrolled, unassigned polygon
                    // lies within 999; the unit then keeps its current order.
                    if (targetPolygon == null) break;
                    MobileUnit defendingUnit = targetPolygon.getDefendingUnit();
                    // A polygon defended by another player's unit sends the capturer at the
                    // defender, not at the polygon centre.
                    if (defendingUnit != null && defendingUnit.getPlayer() != blackboard.read(Blackboard.Field.Me))
                    {
                        unit.setDestination(defendingUnit.transform.position);
                    }
                    else
                    {
                        unit.setDestination(targetPolygon.transform.position);
                    }
                }
                break;
        }
    }

    private int suitableTarget(MobileUnit unit, EnemyUnit enemy)
    {
        if (enemy == null)
        {
            return 0;
        }

        // The score adds 10 minus the truncated distance, counter bonuses or penalties by known
        // type, 20 for an unknown type, and a bonus for enemies near our base. Example: an
        // AttackerStrong 4 units from a known AttackerFast that is 6 from our base scores 10 - 4 +
        // 100 = 106.
        int score = 10 - (int)distanceToEnemy(unit, enemy);
        if (enemy.isTypeKnown)
        {
            if ((unit is AttackerStrong && enemy.type == UnitType.AttackerFast)
                || (unit is AttackerFast && enemy.type == UnitType.AttackerRanged)
                    || (unit is AttackerRanged && enemy.type == UnitType.AttackerStrong)
                        || ((unit is AttackerRanged && enemy.type == UnitType.Defender)))
            {
                score += 100;
            }
            if (unit.unitType() == enemy.type)
            {
                score += 50;
            }
            if ((unit is AttackerFast && enemy.type == UnitType.AttackerStrong)
                || (unit is AttackerFast && enemy.type == UnitType.Defender)
                    || (unit is AttackerRanged && enemy.type == UnitType.AttackerFast)
                        || (unit is AttackerStrong && enemy.type == UnitType.AttackerRanged))
            {
                score -= 20;
            }
            // Detectors and Cloakers get this bonus on top of any same-type bonus above.
            if (enemy.type == UnitType.Detector || enemy.type == UnitType.Cloaker)
            {
                score += 100;
            }
        }
        else
        {
            score += 20;
        }
        // The bands are exclusive: under 2 adds 100, 2 to under 3 adds 50, 3 to under 5 adds 20,
        // and 5 or more adds nothing.
        double distBase = distanceToMyBase(enemy.getPosition());
        if (distBase < 2)
        {
            score += 100;
        }
        else if (distBase < 3)
        {
            score += 50;
        }
        else if (distBase < 5)
        {
            score += 20;
        }
        return score;
    }

    private double distanceToEnemy(Unit unit, EnemyUnit enemy)
    {
        if (enemy == null)
        {
            // A null enemy counts as very far, so steerExplore's withdraw checks never fire when
            // no enemy is visible.
            return 99999;
        }
        return (unit.transform.position - enemy.getPosition()).magnitude;
    }

    private double distanceToMyBase(Vector3 position)
    {
        Player player = blackboard.read(Blackboard.Field.Me) as Player;
        Node baseNode = player.getBaseNode();
        Vector3 positionOfBase = baseNode.transform.position;
        return (position - positionOfBase).magnitude;
    }

    private double distanceToPolygon(Unit u, Polygon p)
    {
        if (u == null || p == null)
        {
            return 999;
        }
        return (u.transform.position - p.transform.position).magnitude;
    }

    private Vector3 getOtherUnitPosition(Unit notThisOne)
    {
        List<MobileUnit> activeUnits = getActiveMobileUnits();
        foreach (MobileUnit u in activeUnits)
        {
            if (u is AttackerUnit && u != notThisOne && u.getHealth() > 0.1)
            {
                return u.transform.position;
            }
        }
        return notThisOne.transform.position;
    }

    private void steerExplore(MobileUnit unit)
    {
        EnemyUnit nearestEnemy = getNearestEnemy(unit);
        // Checks run in order: a visible enemy within 3 (within 4 for a Detector) forces a
        // withdraw. Next come a friend sidestep, then spreading away from the current explorer.
        // Only an idle unit gets a new random enemy polygon; a unit still moving keeps its order.
        if (distanceToEnemy(unit, nearestEnemy) < 3 || (unit is Detector && distanceToEnemy(unit, nearestEnemy) < 4))
        {
            steerWithdraw(unit);
        }
        else if (makeWayForFriend(unit))
        {
        }
        else if (isCloseToExplorer(unit))
        {
            exploreAwayFromOtherExplorer(unit);
        }
        else if (!unit.isMoving())
        {
            Polygon destinationPolygon = getRandomEnemyPolygon();
            unit.setDestination(destinationPolygon.transform.position);
        }
    }

    private EnemyUnit getNearestEnemy(MobileUnit unit)
    {
        EnemyUnit[] enemies = blackboard.read(Blackboard.Field.EnemyUnits) as EnemyUnit[];
        EnemyUnit nearestEnemy = null;
        foreach (EnemyUnit enemy in enemies)
        {
            if (enemy.visible() == true)
            {
                if (nearestEnemy == null || distanceToEnemy(unit, enemy) < distanceToEnemy(unit, nearestEnemy))
                {
                    nearestEnemy = enemy;
                }
            }
        }
        return nearestEnemy;
    }

    private bool isCloseToExplorer(MobileUnit unit)
    {
        if (explorer == null || explorer == unit)
        {
            return false;
        }
        double dist = (explorer.transform.position - unit.transform.position).magnitude;
        return dist < 5;
    }

    private void exploreAwayFromOtherExplorer(MobileUnit unit)
    {
        List<Area> unknownAreas = blackboard.read(Blackboard.Field.UnexploredAreas) as List<Area>;
        Area furthestArea = null;
        // An area is picked by the larger of its distances to the explorer and to its destination,
        // measured by the nearer of the two. If the list is empty or all distances are 0, no area
        // is picked and the unit keeps its current order.
        double furthestDistance = 0;
        // Example: an area 10 from the explorer and 3 from its destination counts as 3, so it
        // loses to an area 6 from both.
        for (int i = 0; i < unknownAreas.Count; ++i)
        {
            Area area = unknownAreas[i];
            double distanceFromExplorer = (area.Position - explorer.transform.position).magnitude;
            double distanceFromExplorerDestination = (area.Position - explorerDestination).magnitude;
            double distance = System.Math.Min(distanceFromExplorer, distanceFromExplorerDestination);
            if (furthestDistance < distance)
            {
                furthestArea = area;
                furthestDistance = distance;
            }
        }
        if (furthestArea == null) return;
        unit.setDestination(furthestArea.Position);
        // The unit that just moved away becomes the explorer, so the next unit close to it spreads
        // away from this new route.
        explorer = unit;
        explorerDestination = furthestArea.Position;
    }

    private Polygon getRandomEnemyPolygon()
    {
        System.Random random = new System.Random();
        int index = 0;
        Player enemy = blackboard.read(Blackboard.Field.Opponent) as Player;
        Polygon[] allPolygons = (blackboard.read(Blackboard.Field.Polygons) as Polygon[]);
        // Up to 30 random picks look for a polygon the opponent controls; if none is found, the
        // last pick is returned whoever controls it. The array must not be empty, since index 0 is
        // read even when Next returns 0 for an empty range.
        for (int i = 0; i < 30; i++)
        {
            index = random.Next(allPolygons.Length);
            if (allPolygons[index].getControllingPlayer() == enemy)
            {
                return allPolygons[index];
            }
        }
        return allPolygons[index];
    }

    private void group(MobileUnit unitToSteer)
    {
        if (makeWayForFriend(unitToSteer))
        {
            return;
        }
        // search for what unit we should group to
        MobileUnit targetLeader = getBestLeader(unitToSteer);
        if (targetLeader == null)
        {
            Debug.LogWarning("Warning: unit set to group task has no valid unit to follow.");
            steerExplore(unitToSteer);
            return;
        }
        // here we decide where the unit should be positioned relative the leader
        Vector3 direction = targetLeader.transform.position - unitToSteer.transform.position;
        Vector3 followerPosition = targetLeader.transform.position - (direction.normalized * 2f);
        unitToSteer.setDestination(followerPosition);
        // Registering the follower lets getBestLeader weigh the leader's load; the entry lasts
        // until runOneAction clears the lists on the next wrap.
        targetLeader.followers.Add(unitToSteer);
    }

    private MobileUnit getBestLeader(MobileUnit follower)
    {
        MobileUnit candidate = null;
        // Starting at -1 lets any unit scoring 0 or more win. A unit with a negative score is
        // never chosen, for example one with 5 followers, no scored goal, and 10 or more units
        // away.
        int topranking = -1;
        int score = 0;
        foreach (MobileUnit unit in units)
        {
            if (unit != follower)
            {
                score = 0;
                AI.Goal goal = getGoal(unit);
                if (goal == AI.Goal.Explore)
                {
                    score += 12;
                }
                else if (goal == AI.Goal.Assault || goal == AI.Goal.StealthAssault)
                {
                    score += 12;
                }
                else if (goal == AI.Goal.Intercept)
                {
                    score += 8;
                }
                else if (goal == AI.Goal.Capture)
                {
                    score += 6;
                }

                if (unit.followers.Count > 0 && unit.followers.Count < maxFollowers)
                {
                    score += 5;
                }
                else if (unit.followers.Count > maxFollowers)
                {
                    score -= unit.followers.Count;
                }
                // Distance is truncated before use, so a leader 3.9 units away adds 10 - 3 = 7
                // points.
                int distanceToLeader = (int)(follower.transform.position - unit.transform.position).magnitude;
                if (distanceToLeader < 10)
                {
                    score += (10 - distanceToLeader);
                }
                if (score > topranking)
                {
                    topranking = score;
                    candidate = unit;
                }
            }
        }
        return candidate;
    }

    private bool isCapturingPolygon(Unit unit)
    {
        if (unitToPolygon == null) Debug.LogError("WTF null WITS?!");
        else if (unit == null) Debug.LogError("WTF null unit!");
        Player me = blackboard.read(Blackboard.Field.Me) as Player;
        // Only an assignment that is not yet ours advances the timer, by one frame's delta per
        // call. Once the total passes 4 seconds, the call returns true once and the timer
        // restarts.
        if (unitToPolygon.ContainsKey(unit) && unitToPolygon[unit].getControllingPlayer() != me)
        {
            updateCaptureTime += GameTime.deltaTime;
            if (updateCaptureTime > 4f)
            {
                updateCaptureTime = 0;
                // Our unit is supposed to be capturing a polygon;
                // It's not yet ours, and our unit has been capturing it for a while.
                return true;
            }
        }
        return false;
    }

    private Polygon getTargetPolygon(Unit unit)
    {
        Player me = blackboard.read(Blackboard.Field.Me) as Player;
        if (unitToPolygon.ContainsKey(unit) && unitToPolygon[unit].getControllingPlayer() != me)
        {
            return unitToPolygon[unit];
        }
        // A unit that died or took another goal no longer holds its polygon.
        foreach (Unit capturer in new List<Unit>(unitToPolygon.Keys))
        {
            if (!capturer.isAlive() || getGoal(capturer as MobileUnit) != AI.Goal.Capture)
            {
                unitToPolygon.Remove(capturer);
            }
        }
        Polygon[] allPolygons = blackboard.read(Blackboard.Field.Polygons) as Polygon[];
        float dist = 999;
        double newDist = 0;
        Polygon targetPolygon = null;
        foreach (Polygon p in allPolygons)
        {
            newDist = (p.transform.position - unit.transform.position).magnitude;
            // Polygons already assigned to a capturing unit are skipped, so two capturers do not
            // pick the same polygon. Only polygons within 999 are considered.
            if (newDist < dist && !unitToPolygon.ContainsValue(p) && p.getControllingPlayer() != me)
            {
                targetPolygon = p;
                dist = (p.transform.position - unit.transform.position).magnitude;
            }
        }
        // Only a found polygon is stored, since a null entry would throw in the checks above. The
        // key is the unit, so its earlier target is replaced.
        if (targetPolygon != null) unitToPolygon[unit] = targetPolygon;
        return targetPolygon;
    }

    private void steerWithdraw(MobileUnit unit)
    {
        if (makeWayForFriend(unit))
        {
            return;
        }
        Player player = blackboard.read(Blackboard.Field.Me) as Player;
        Node baseNode = player.getBaseNode();
        Vector3 dirFromBaseToUnit = baseNode.transform.position - unit.transform.position;
        // The destination lies 2 units from the base on the unit's side. Example: base at (0,0,0)
        // and unit at (10,0,0) give (-10,0,0), normalized and doubled to (-2,0,0), so the
        // destination is (2,0,0).
        unit.setDestination(baseNode.transform.position - (dirFromBaseToUnit.normalized * 2));
    }

    private bool makeWayForFriend(MobileUnit unit)
    {
        MobileUnit nearest = getNearestFriend(unit);
        if (nearest == null)
        {
            return false;
        }

        Vector3 toNearest = nearest.transform.position - unit.transform.position;
        // Only a friend within 1.4 units is close enough to need a sidestep.
        if (toNearest.magnitude > 1.4)
        {
            return false;
        }
        Vector3 currentDir = unit.getCurrentDirection();
        Vector3 nearestDir = nearest.getCurrentDirection();

        // Both tests use a 30 degree cone: the unit must head toward the friend, and the friend
        // toward the unit.
        if (Vector3.Angle(toNearest, currentDir) < 30 && Vector3.Angle(-toNearest, nearestDir) < 30)
        {
            // Both units are facing each other

            // If the destination direction is ridicously much longer than the others, crashes happen.
            nearestDir = nearestDir.normalized * toNearest.magnitude;

            // A sub-unit position is defined to be cirka 1 unit away from the unit wanted position
            // We predict where the nearest unit will be
            Vector3 nearestWanted = nearest.transform.position + nearestDir;
            // subWanted points from the friend's predicted position back to this unit, so stepping
            // along it moves away from where the friend is going.
            Vector3 subWanted = unit.transform.position - nearestWanted;
            if (subWanted.magnitude == 0)
            {
                // A zero vector gives no direction, so it is nudged along x.
                subWanted.x += 1;
            }
            // If that side is blocked, the opposite side is tried; with both blocked the method
            // returns false, and the caller issues its normal order.
            if (!MapInspector.isMapPassable(unit.transform.position + subWanted))
            {
                subWanted = -subWanted;
                if (!MapInspector.isMapPassable(unit.transform.position + subWanted))
                {
                    return false;
                }
            }
            subWanted = subWanted.normalized;
            // The step is one unit long; returning true tells callers to skip their own
            // destination for this action.
            unit.setDestination(unit.transform.position + (subWanted));
            return true;
        }

        return false;
    }

    private MobileUnit getNearestFriend(MobileUnit unit)
    {
        // Friends 999 or more units away are ignored; null is returned when no other unit is
        // nearer.
        float best = 999;
        MobileUnit friend = null;
        foreach (MobileUnit u in units)
        {
            if (u != unit)
            {
                float distance = (unit.transform.position - u.transform.position).magnitude;
                if (distance < best)
                {
                    friend = u;
                    best = distance;
                }
            }
        }
        return friend;
    }

}
