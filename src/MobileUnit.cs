/*
 * Moves a unit across the x-y plane by setting its Rigidbody velocity toward the front of
 * movePath. movePath is an ordered list of waypoint GameObjects whose last entry is the
 * destination. Each frame unitUpdate runs Unit's healing, moves the last waypoint onto a chased
 * target, then calls move, which steers, removes waypoints once reached and keeps z at 0.
 * Waypoints come from the Pathfinder through setDestination or from click markers added by
 * AddMovePathPoint. A collision records a touching friendly unit, and when shouldGiveWay picks
 * this unit it steps sideways instead of following its path.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public abstract class MobileUnit : Unit
{
    /// <summary>
    /// Base speed returned by getSpeed. Units of a cheating player get 1.2 instead, three times as
    /// fast.
    /// </summary>
    protected const float DEFAULT_SPEED = 0.4f;
    protected const float groupDistance = 2.0f;

    /// <summary>
    /// Index 0 is the waypoint being approached and the last entry is the destination. Entries
    /// destroyed elsewhere read as null and nextWaypoint removes them. Waypoints taken off the list
    /// are destroyed here.
    /// </summary>
    public List<GameObject> movePath = new List<GameObject>();
    /// <summary>
    /// While this is set, adjustVelocityToTarget moves the last waypoint onto the target every
    /// frame. It is dropped once the target's GameObject is inactive, which damage causes when a
    /// unit dies.
    /// </summary>
    protected MobileUnit target;
    public List<MobileUnit> followers;
    /// <summary>
    /// Set on collision with a living mobile unit of the same player, and cleared by any collision
    /// exit.
    /// </summary>
    public MobileUnit touchingFriendly;

    private Material icon;
    private Material iconForUnknownUnit;
    private GameObject clickTexture;

    protected MobileUnit()
    {
    }
				
    /// <summary>
    /// Caches the renderer's own material as the icon for an identified enemy. Takes a private copy
    /// of the unknown-unit material and tints it with the owner's colour, so the tint does not
    /// spread to other units. For units of non-local players, the child object named light is
    /// switched off.
    /// </summary>
    virtual internal void Start()
    {
        clickTexture =  Resources.Load("movePathTexture") as GameObject;   

        icon = this.gameObject.GetComponent<Renderer>().material;

        iconForUnknownUnit = VisibilityMonitor.getIconForUnknownUnit();
        if (iconForUnknownUnit != null)
            iconForUnknownUnit.color = getPlayer().color;

        if(!getPlayer().isLocalPlayer()) {
            Transform light = transform.Find("light");
            if(light != null) {
                light.gameObject.SetActive(false);
            }
        }           
    }

    protected override void unitUpdate()
    {
        base.unitUpdate();
        // The list is recreated because the steps below index into it without checking for null.
        if (movePath == null) {
            movePath = new List<GameObject>();
        }
        // Target tracking runs before move so that the unit steers toward where the target is in
        // this frame.
        adjustVelocityToTarget();
        move();

    }

    /// <summary>
    /// If the target is still active, an empty waypoint is added when the path is empty, and the
    /// last waypoint is snapped to the target's x and y at z 0. The path is not recomputed, so
    /// earlier waypoints are still visited first.
    /// </summary>
    protected virtual void adjustVelocityToTarget()
    {
        if (target != null) {
            if (!target.gameObject.activeSelf) {
                target = null;
                foreach (GameObject moveTarget in movePath) {
                    UnityEngine.Object.Destroy(moveTarget);
                }
                movePath.Clear();
            }
            else {
                if (movePath.Count == 0) {
                    GameObject waypoint = new GameObject();
                    waypoint.name = "MovePath";
                    movePath.Add(waypoint);
                }

                movePath[movePath.Count - 1].transform.position = new Vector3(
                    target.transform.position.x, target.transform.position.y, 0.0f);

                setVelocity();
            }
        }
    }

    void move()
    {
        if (GameTime.isPaused()) {
            return;
        }

        // Making way for a friend takes priority over following the path, and a unit with no path
        // stops.
        if(touchingFriendly != null && shouldGiveWay()) {
            giveWay();
        }
        else if(isMoving()) {
            // Collinear waypoints are skipped before the heading is computed, so the unit aims
            // straight at the farther one.
            removeUnnecessaryWaypoint();

            Vector2 currentPosition = new Vector2(transform.position.x, transform.position.y);
            Vector2 toWaypoint = new Vector2(nextWaypoint().x - currentPosition.x, nextWaypoint().y - currentPosition.y);

            if(tooFarFromWaypoint(toWaypoint)) {
                // Full speed times game speed, aimed straight at the waypoint in x and y only.
                Vector2 velocity = toWaypoint.normalized * getSpeed() * GameTime.getSpeed();
                GetComponent<Rigidbody>().velocity = velocity;
            }
            else {            
                // The final waypoint is reached by snapping onto it and stopping. An intermediate
                // waypoint is only removed, and the unit keeps its velocity until the next frame
                // aims it again. The snap copies the waypoint's z, for example 2 for a click
                // marker, and the check below sets it back to 0.
                if (movePath.Count == 1) {
                    transform.position = nextWaypoint();
                    GetComponent<Rigidbody>().velocity = Vector3.zero;
                }
                if (movePath.Count > 0) {
                    UnityEngine.Object.Destroy(movePath[0]);
                    movePath.RemoveAt(0);
                }
            }
        }
        else {           
            GetComponent<Rigidbody>().velocity = Vector3.zero;
        }

        if(transform.position.z != 0.0f) {
            transform.position = new Vector3(transform.position.x, transform.position.y, 0.0f);
        }
    }                   

    /// <summary>
    /// Places the revived unit at its production's spawn point with no path and no target. damage
    /// already destroyed the old path when the unit died.
    /// </summary>
    public override void spawn()
    {
        base.spawn();
        transform.position = production.getSpawnPosition();
        movePath.Clear();
        target = null;
    }                                            

    public virtual float getSpeed()
    {
        if(CheatMode.isCheating(getPlayer())) {
            return 1.2f;
        }
        else {
            return DEFAULT_SPEED;
        }
    }

    /// <summary>
    /// A request for the current destination, within 0.1 in x-y, is ignored, so an order can be
    /// given every frame without finding the path again. Otherwise every old waypoint is destroyed,
    /// and the Pathfinder supplies a new list from the current position to the point with its z set
    /// to 0.
    /// </summary>
    public virtual void setDestination(Vector3 point)
    {
        if(this == null ||  gameObject == null) {
            return;
        }

        if (isMovingTo(point)) {
            return;
        }

        if (movePath != null) {
            foreach (GameObject moveTarget in movePath) {
                UnityEngine.Object.Destroy(moveTarget);
            }
            movePath.Clear();
        }

        if (point.z != 0.0f) {
            point = new Vector3(point.x, point.y, 0.0f);
        }

        movePath = Map.Pathfinder.getInstance().getPath(transform.position, point);
        setVelocity();
    }

    /// <summary>
    /// A null unit leaves the current target and path unchanged. The path is computed before the
    /// target is assigned, and after that adjustVelocityToTarget keeps the path's end on the
    /// target.
    /// </summary>
    public void setTarget(MobileUnit unit)
    {
        if (unit != null) {
            setDestination(unit.transform.position);
            target = unit;
        }
    }

    public void noTarget()
    {
        target = null;
    }

    private float distance(Vector3 first, Vector3 second)
    {
        return Vector3.Distance(first, second);
    }

    /// <summary>
    /// If the cached icon is missing, has no texture or is still a default material, a new one is
    /// built from the unknown-unit material with this unit type's icon texture. The renderer is
    /// then shown or hidden. A shown unit gets the identified icon when its type is detected, and
    /// the unknown-unit material otherwise.
    /// </summary>
    public void setVisible(bool visible, bool typeDetected) {
        if (icon == null || icon.mainTexture == null || icon.name.StartsWith("Default")) {
            icon = new Material(VisibilityMonitor.getIconForUnknownUnit());
            icon.mainTexture = UnitFactory.getIcon((int)unitType());
        }

        gameObject.GetComponent<Renderer>().enabled = visible;

        if (visible && typeDetected) {
            gameObject.GetComponent<Renderer>().material = icon;
        }
        // A unit shown before its Start ran has no unknown-unit material yet and keeps its own
        // until the next showing.
        if (visible && !typeDetected && iconForUnknownUnit != null) {
            gameObject.GetComponent<Renderer>().material = iconForUnknownUnit;
        }
    }

    /// <summary>
    /// Health goes no higher than 1.0 because addHealth clamps it there, and units of a cheating
    /// player take no damage. At 0 or below, the unit is deactivated and moved to its production's
    /// position with its path destroyed. Unit.addHealth spawns it again once health is restored to
    /// exactly 1.0.
    /// </summary>
    public virtual void damage(double amount)
    {
        if (CheatMode.isCheating(getPlayer()))
            return;

        health -= amount;
        if (health <= 0.0) {

            // send stats to GameStatistics script
            if(gameObject.activeSelf) {
                // The loss is counted only while the object is still active, so further hits on a
                // unit that is already inactive add no second loss.
                Game.GameStatistics.unitLost(getPlayer());
            }

            // The death sound plays only when the unit's renderer is enabled, that is, when the
            // unit is drawn.
            if (isVisible()) {
                SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.deathSound, SoundSystem.TrackType.effects);
            }
            health = 0;
            gameObject.SetActive(false);

            // Send unit back to spawn
            transform.position = production.transform.position;

            // Clear any drag trail when unit dies
            ClearDragTrail();
        }
    }

    /// <summary>
    /// Aims at the next waypoint at getSpeed, without the game-speed factor that move applies, and
    /// move overwrites this velocity the next time it runs. With an empty path the aim point is the
    /// unit's own x-y, so the velocity is zero when z is 0.
    /// </summary>
    private void setVelocity()
    {
        if (gameObject != null) {
            Vector3 velocity = nextWaypoint() - transform.position;

            velocity = velocity.normalized * getSpeed();
            GetComponent<Rigidbody>().velocity = velocity;
        }
    }

    public bool isMoving()
    {
        if (movePath != null && movePath.Count > 0) {
            return true;
        }
        else {
            return false;
        }
    }

    /// <summary>
    /// Clears any chase target so that a manual order wins, and ignores points within 0.5 of the
    /// unit in x-y. If the unit was idle, a Pathfinder route to the marker is made first and the
    /// marker is added after it, so the marker becomes the final waypoint. If the unit is already
    /// moving, the marker just extends the existing trail.
    /// </summary>
    public void AddMovePathPoint (Vector3 point)
    {
        target = null;

        Vector3 pointToMouse = point - transform.position;
        pointToMouse.z = 0;
        if (pointToMouse.magnitude < 0.5) {
            return;
        }

        // The marker sits at z 2 and is rotated 90 degrees about x. Only its x and y are used for
        // steering.
        Vector3 spawnPosition = new Vector3(point.x, point.y, 2.0f);

        GameObject newClickTarget = 
            (GameObject) UnityEngine.Object.Instantiate(clickTexture, spawnPosition, Quaternion.identity);

        newClickTarget.transform.Rotate(90.0f, 0.0f, 0.0f);
        newClickTarget.name = "MovePathPoint";

        if (!isMoving()) {
            setDestination(newClickTarget.transform.position); 
        }

        if (movePath == null) {
            movePath = new List<GameObject>();
        }

        movePath.Add(newClickTarget);
    }

    /// <summary>
    /// Destroys every waypoint, including those from the Pathfinder and not only click markers.
    /// </summary>
    public void ClearDragTrail() {
        if (movePath == null) {
            movePath = new List<GameObject>();
        }

        for (int i = movePath.Count - 1; i >= 0; i--) {
            UnityEngine.Object.Destroy(movePath[i]);
        }
        movePath.Clear();
    }

    /// <summary>
    /// Only the active state changes. Steering reads the markers' transforms, so the unit still
    /// follows a hidden trail.
    /// </summary>
    public void ShowTrail() {
        foreach (GameObject movePathGameObject in movePath) {
            movePathGameObject.SetActive(true);
        }
    }

    public void HideTrail() {
        foreach (GameObject movePathGameObject in movePath) {
            movePathGameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Vector in x-y to the next waypoint, not normalised, with zero length when the path is empty.
    /// giveWay reads it from the other unit.
    /// </summary>
    public Vector3 getCurrentDirection() {
        Vector2 currentPosition = new Vector2(transform.position.x, transform.position.y);
        return new Vector3(nextWaypoint().x - currentPosition.x, nextWaypoint().y - currentPosition.y);    
    }

    /// <summary>
    /// Sets how close counts as having arrived. For the final waypoint it is one physics step of
    /// travel, for example 0.4 × 0.02 s × game speed 1 = 0.008. Intermediate waypoints allow 0.1,
    /// and touching a friend widens either limit to 0.3.
    /// </summary>
    private bool tooFarFromWaypoint(Vector2 toWaypoint) {
        float distance = toWaypoint.magnitude;
        float maxAllowedDistance = getSpeed() * Time.fixedDeltaTime * GameTime.getSpeed();

        if(movePath.Count > 1) {
            maxAllowedDistance = 0.1f;
        }

        if(touchingFriendly != null) {
            maxAllowedDistance = 0.3f;
        }

        return distance > maxAllowedDistance;
    }

    /// <summary>
    /// Drops the first waypoint when it lies on the line through the unit and the second waypoint.
    /// With the unit at (0,0) and waypoints (1,0) and (3,0), the angle is 0 and (1,0) is skipped.
    /// With (1,0) and (-2,0) the angle is 180, so the unit turns back at once.
    /// </summary>
    private void removeUnnecessaryWaypoint() {
        if (movePath.Count >= 2 && movePath[0] != null && movePath[1] != null) {
            
            Vector2 currentPosition = new Vector2(transform.position.x, transform.position.y);
            Vector2 toWaypoint0 = new Vector2(movePath[0].transform.position.x - currentPosition.x, movePath[0].transform.position.y - currentPosition.y);
            Vector2 toWaypoint1 = new Vector2(movePath[1].transform.position.x - currentPosition.x, movePath[1].transform.position.y - currentPosition.y);

            float angle = Vector2.Angle(toWaypoint0, toWaypoint1);       

            if(angle < 1.0f || angle > 179.0f) {
                UnityEngine.Object.Destroy(movePath[0]);
                movePath.RemoveAt(0);
            }
        }
    }

    /// <summary>
    /// Removes waypoints that were already destroyed, which Unity reports as null. With none left
    /// it returns the unit's own x-y at z 0, so callers get a zero heading instead of an exception.
    /// </summary>
    private Vector3 nextWaypoint() {

        if(movePath != null) {
            while (movePath.Count > 0 && movePath[0] == null) {
                if (movePath[0] == null) {
                    movePath.RemoveAt(0);
                }
            }

            if (movePath.Count > 0) {
                return movePath[0].transform.position;
            }
        }

        return new Vector3(transform.position.x, transform.position.y, 0);
    }

    /// <summary>
    /// Compares only the x and y of the final waypoint. A squared distance below 0.01 means the
    /// points are within 0.1 of each other.
    /// </summary>
    private bool isMovingTo(Vector3 point)
    {
        if (movePath == null || movePath.Count == 0) {
            return false;
        }

        GameObject destination = movePath[movePath.Count - 1];
        if(destination == null) {
            return false;
        }

        Vector3 destinationPosition = destination.transform.position;
        float deltax = point.x - destinationPosition.x;
        float deltay = point.y - destinationPosition.y;
        return deltax * deltax + deltay * deltay < .01f;
    }

    /// <summary>
    /// Decides which of two touching friends makes way, checking rules in this order. A friend that
    /// is not moving never makes this unit yield. An idle unit yields to a moving one. Next the
    /// faster unit yields, then the one with fewer waypoints, and on equal counts the one closer to
    /// its destination. Every rule is strict, so when two units hold each other as
    /// touchingFriendly, at most one of them yields. For example, with equal speeds and 2 waypoints
    /// against 3, this unit yields.
    /// </summary>
    private bool shouldGiveWay() {
        if(touchingFriendly == null) {
            return false;
        }

        if(!touchingFriendly.isMoving()) {
            return false;
        }

        if(!isMoving()) {
            return true;
        }

        if(getSpeed() > touchingFriendly.getSpeed()) {
            return true;
        }

        if(getSpeed() < touchingFriendly.getSpeed()) {
            return false;
        }

        if(movePath.Count < touchingFriendly.movePath.Count) {
            return true;
        }

        if(movePath.Count > touchingFriendly.movePath.Count) {
            return false;
        }

        // The counts are equal at this point, so indexing the friend's path with this unit's last
        // index reaches the friend's destination.
        double myDistanceTarget = distance(movePath[movePath.Count - 1].transform.position, this.transform.position);
        double touchingFriendlyDistanceTarget = distance(
            touchingFriendly.movePath[movePath.Count - 1].transform.position, touchingFriendly.transform.position);
        return myDistanceTarget < touchingFriendlyDistanceTarget;
    }

    /// <summary>
    /// Steers at right angles to the path instead of along it. If the friend's heading and the
    /// direction to the friend differ by more than 90 degrees, the friend is coming toward this
    /// unit. In that case it takes the perpendicular of the friend's heading whose offset point
    /// beside the friend is nearer this unit. Otherwise it takes the perpendicular of the line to
    /// the friend on the side nearer this unit's next waypoint.
    /// </summary>
    private void giveWay() {

        Vector3 currentDirection = touchingFriendly.getCurrentDirection().normalized;
        Vector3 friendlyDirection = (touchingFriendly.transform.position - this.transform.position).normalized;

        Vector3 left, right, direction;
        if(Vector3.Angle(currentDirection, friendlyDirection) > 90.0f) {
            left = UnityEngine.Quaternion.Euler(0.0f, 0.0f, -90.0f) * currentDirection;
            right = UnityEngine.Quaternion.Euler(0.0f, 0.0f, 90.0f) * currentDirection;

            Vector3 leftFriendly = touchingFriendly.transform.position + left - transform.position;
            Vector3 rightFriendly = touchingFriendly.transform.position + right - transform.position;

            if(leftFriendly.magnitude < rightFriendly.magnitude) {
                direction = left;
            }
            else {
                direction = right;
            }
        }
        else {
            left = UnityEngine.Quaternion.Euler(0.0f, 0.0f, -90.0f) * friendlyDirection;
            right = UnityEngine.Quaternion.Euler(0.0f, 0.0f, 90.0f) * friendlyDirection;

            Vector3 leftVector = transform.position + left;
            Vector3 rightVector = transform.position + right;

            double lengthLeft = (leftVector - nextWaypoint()).magnitude;
            double lengthRight = (rightVector - nextWaypoint()).magnitude;

            if(lengthLeft < lengthRight) {
                direction = left;
            }
            else {
                direction = right;
            }
        }

        Debug.DrawRay(touchingFriendly.transform.position, currentDirection, Color.cyan);

        // Full speed times game speed, kept in the x-y plane.
        direction = direction.normalized * getSpeed() * GameTime.getSpeed();
        direction.z = 0;
        GetComponent<Rigidbody>().velocity = direction;
    }

    private void OnCollisionEnter(Collision collision)
    {
        // Contact with a friend records that unit for making way. Contact with a visible unit
        // owned by an AI player plays a collision sound instead.
        Unit unit = collision.gameObject.GetComponent<Unit>();
        if (unit != null) {
            if (unit.getPlayer() == getPlayer() && unit.isAlive() && unit is MobileUnit) {
                touchingFriendly = unit as MobileUnit;
            }
            else if(unit.isVisible() && unit.getPlayer().isAI()) {
                SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.unitCollisionSound, SoundSystem.TrackType.effects);
            }
        }
    }

    private void OnCollisionExit(Collision collision)
    {
        // Cleared on any exit, even if contact with another object remains.
        touchingFriendly = null;
    }
}
