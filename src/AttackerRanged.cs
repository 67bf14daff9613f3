using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A combat unit that dwells closely to its target
/// </summary>
public class AttackerRanged : AttackerUnit {

    /// <summary>
    /// The maximum range the unit can attack at
    /// </summary>
    private const float RANGE = 2.0f;
    /// <summary>
    /// The minimum range the unit will retreat at if sighted an enemy
    /// </summary>
    private const float MIN_RANGE = 1.2f;
    /// <summary>
    /// The acceptable distance to the target if sighted one
    /// </summary>
    private const float DESIRED_RANGE_MARGIN = 0.2f;
    /// <summary>
    /// How much damage the unit does per second
    /// </summary>
    private const float DAMAGE_PER_SEC = 0.06f;
    /// <summary>
    /// How much damage bonus per level is given
    /// </summary>
    private const float DAMAGE_PER_UPGRADE = 0.03f;

    private Transform turret;
    private ParticleSystem particles;
    private MobileUnit nearestEnemy;
    private bool shouldAutoPosition;
    private int timeToHide;
    SoundSystem.InstanceOfSound laserSoundInstance;

    public override void setDestination(Vector3 point)
    {
        base.setDestination(point);
        // A human move order disables auto positioning; AI orders leave it as it is.
        if (!getPlayer().isAI())
            shouldAutoPosition = false;
    }

    protected override double getToughness()
    {
        return 40;
    }

    public override float getSpeed()
    {
        return base.getSpeed() * 1.08f;
    }

    /// <summary>
    /// Tells if the unit is shooting right now
    /// </summary>
    /// <returns></returns>
    public bool isShooting() {
        return timeToHide > 0;
    }

    internal void OnDisable()
    {
        if (laserSoundInstance != null)
        {
            SoundSystem.SoundManager.StopSound(laserSoundInstance);
            laserSoundInstance = null;
        }
    }

    internal override void Start()
    {
        base.Start();
        turret = transform.Find("turret");
        turret.gameObject.SetActive(false);
        particles = turret.GetComponent<ParticleSystem>();
        Color particleColor = getPlayer().color;
        particleColor.a = 0.5f;
        particles.startColor = particleColor;
    }

    protected override void unitUpdate()
    {
        base.unitUpdate();
        // In melee the ranged attack stops entirely.
        if (isFighting())
        {
            ceaseFire();
            return;
        }
        MobileUnit detected = getNearestEnemy();
        // Make sure it should auto position, not to break other people's moving
        if (nearestEnemy != detected)
            shouldAutoPosition = true;
        nearestEnemy = detected;
        if (target == null && nearestEnemy != null)
            target = nearestEnemy;
        // An enemy inside MIN_RANGE overrides any chosen target so the unit can back away from it.
        if (isTooClose(nearestEnemy))
        {
            target = nearestEnemy;
            shouldAutoPosition = true;
        }
        if (target == null
            || (transform.position - target.transform.position).magnitude > getRange())
           ceaseFire();
        else
            shootAt(target);
    }

    protected override void adjustVelocityToTarget()
    {
        if (shouldAutoPosition && target != null)
        {
            // A deactivated target is dropped along with the path, which stops the unit's
            // movement.
            if (!target.gameObject.activeSelf)
            {
                target = null;
                movePath.Clear();
                return;
            }
            // Waypoint 0 is reused and moved every frame instead of being created again.
            if (movePath == null)
                movePath = new List<GameObject>();
            if (movePath.Count == 0)
            {
                GameObject obj = new GameObject();
                obj.name = "MovePath";
                movePath.Add(obj);
            }
            movePath[0].transform.position = getAttackPosition();
        }
    }

    protected virtual float getRange()
    {
        return RANGE;
    }

    /// <summary>
    /// Gets the position where the unit would like to be in the next frame,
    /// satisfying its need for there being an enemy in range,
    /// and it actually trying to approach it instead of waiting until it
    /// gets close enough.
    /// </summary>
    /// <returns>a position where the unit wants to be</returns>
    private Vector3 getAttackPosition()
    {
        Vector3 posFromTarget = transform.position - target.transform.position;
        // At 1.8 or more from the target (range 2 minus 0.2), the unit moves toward it.
        if (posFromTarget.magnitude >= getRange() - DESIRED_RANGE_MARGIN)
            return target.transform.position;
        // Between 1.6 (halfway between 1.2 and 2) and 1.8, it holds its position.
        if (posFromTarget.magnitude >= (getRange() + MIN_RANGE) / 2)
            return transform.position;
        if (isDestinationSafeFromTarget())
            return movePath[0].transform.position;
        // Otherwise it retreats to just inside range, trying rotations up to 90 degrees either way
        // until it finds a passable spot.
        posFromTarget = posFromTarget.normalized * (getRange() - 0.01f);
        int[] offsets = {0, 10, -10, 30, -30, 60, -60, 90, -90};
        for (int i = 0; i < offsets.Length; i++)
        {
            Vector3 rotatedPos = Quaternion.Euler(0, 0, offsets[i]) * posFromTarget;
            Vector3 candidateAttackPos = target.transform.position + rotatedPos;
            if (Map.MapInspector.isMapPassable(candidateAttackPos))
                return candidateAttackPos;
        }
        return transform.position;
    }

    /// <summary>
    /// Tells if the destination of the movepath has no enemies nearby
    /// </summary>
    /// <returns>If destination is safe from target</returns>
    private bool isDestinationSafeFromTarget()
    {
        if (movePath.Count < 2)
            return false;
        Vector3 moveTarget = movePath[1].transform.position;
        Vector3 enemyPosition = target.transform.position;
        bool distanceOK = (moveTarget - enemyPosition).magnitude >= MIN_RANGE;
        // A dot product of 0 or less means the destination lies away from the enemy.
        bool awayFromEnemy = Vector3.Dot(moveTarget - transform.position,
            enemyPosition - transform.position) <= 0;
        return distanceOK && awayFromEnemy;
    }

    /// <summary>
    /// Gets the closest visible enemy for this unit
    /// </summary>
    /// <returns></returns>
    private MobileUnit getNearestEnemy()
    {
        HashSet<Unit> visibleEnemies = VisibilityMonitor.getVisibleEnemyUnits(getPlayer());
        MobileUnit retVal = null;
        // Only enemies within attack range are considered; the result is null otherwise.
        float closest = getRange();
        foreach (Unit enemy in visibleEnemies)
        {
            if (enemy == null )
                continue;
            float dist = (enemy.transform.position - transform.position).magnitude;
            // Only mobile units are picked as targets.
            if (dist <= closest && enemy is MobileUnit)
            {
                retVal = enemy as MobileUnit;
                closest = dist;
            }
        }
        return retVal;
    }

    private bool isTooClose(MobileUnit enemy)
    {
        return enemy != null
            && (transform.position - enemy.transform.position).magnitude < MIN_RANGE;
    }

    private void ceaseFire()
    {
        if (laserSoundInstance != null)
        {
            SoundSystem.SoundManager.StopSound(laserSoundInstance);
            laserSoundInstance = null;
        }
        if (turret.gameObject.activeSelf)
        {
            turret.gameObject.SetActive(false);
            target = null;
        }
        if (timeToHide > 0)
            timeToHide--;
    }

    private void shootAt(MobileUnit target)
    {
        if (laserSoundInstance == null)
            laserSoundInstance = SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.laserSound, SoundSystem.TrackType.effects, true, 1);
        // Damage per second is 0.06 plus 0.03 per level, so at level 2 it is 0.12 times deltaTime,
        // halved against IResistRanged targets.
        double fullDamage = (DAMAGE_PER_SEC + getUpgradeLevel()
             * DAMAGE_PER_UPGRADE) * GameTime.deltaTime;
        if (target is IResistRanged)
            fullDamage /= 2;
        target.damage(fullDamage);
        target.setVisible(true, true);

        turret.gameObject.SetActive(true);
        Vector3 forward = target.transform.position - transform.position;
        turret.forward = forward;
        // Sets particle lifetime so the beam ends about 0.5 before the target, based on particle
        // speed.
        particles.startLifetime = (forward.magnitude - 0.5f) / (particles.startSpeed);
        // Keeps isShooting true for nine ceaseFire calls after the last shot.
        timeToHide = 9;
    }
}
