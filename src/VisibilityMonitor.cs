/*
 * Works out, for each player, which enemy mobile units are visible, which of those have their type
 * identified, and which of the player's own units are hidden by its cloakers. It then shows the
 * local player's view by switching renderers. Awake registers for LevelLoaded and sets the static
 * singleton, and init builds three sets per player, indexed like the players array. Each Update
 * rebuilds one player's sets in turn. When that player is the local one, the results are applied
 * to enemy units through setVisible. The static queries read the sets from the last rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

public class VisibilityMonitor : MonoBehaviour, EventObserver
{
    /// <summary>
    /// Sight radius for units that give no range of their own. isDistanceLess compares it squared,
    /// so 3 means 9.
    /// </summary>
    private const float DEFAULT_DETECTION_DIST = 3f;
    /// <summary>
    /// Radius for recognising an enemy's type when no other rule in canSeeType applies.
    /// </summary>
    private const float TYPE_DETECTION_DIST = 1.01f;

    public Material iconForUnknownUnit;

    private Game.Events trigger = Game.Events.LevelLoaded;
    private Player[] players;
    private Player seeingPlayer;
    /// <summary>
    /// All three arrays are indexed like players. visibility[p] holds the enemy units player p
    /// sees, and typeDetected[p] the subset whose type p knows. cloaked[p] holds p's own mobile
    /// units inside the range of one of p's cloakers.
    /// </summary>
    private HashSet<Unit>[] visibility;
    private HashSet<Unit>[] typeDetected;
    private HashSet<Unit>[] cloaked;
    /// <summary>
    /// Index of the player whose sets the next Update rebuilds.
    /// </summary>
    private int playerToUpdate = 0;
    private static VisibilityMonitor singleton;
    private bool hasTriggered = false;
    /// <summary>
    /// EnemySpotted is dispatched only once, on the first sighting by any player, AI players
    /// included.
    /// </summary>
    private bool firstVisibleHasTriggered = false;

    void Awake()
    {
        Game.EventDispatcher.listenForEvent(trigger, this);
        singleton = this;
    }

    void Start()
    {
        // Runs init when LevelLoaded has not arrived before the first frame. A later LevelLoaded
        // event still runs init again.
        if (!hasTriggered) {
            init();
            hasTriggered = true;
        }
    }

    public void onEvent(Game.Events eventType)
    {
        init();
        hasTriggered = true;
    }

    public bool canSee(Player player, IUnit target)
    {
        return target is Unit && getVisibleEnemyUnits(player).Contains(target as Unit);
    }

    public static bool canSeeType(Player player, IUnit target)
    {
        if (!(target is Unit)) {
            return false;
        }

        // Reads the typeDetected set from the last rebuild, at this player's index in players.
        int playerIndex = System.Array.IndexOf(singleton.players, player);
        return singleton.typeDetected[playerIndex].Contains(target as Unit);
    }

    public static HashSet<Unit> getVisibleEnemyUnits(Player player)
    {
        return singleton.visibility[System.Array.IndexOf(singleton.players, player)];
    }

    public static Material getIconForUnknownUnit() {
        if (singleton == null) {
            if(Application.isEditor)
                Debug.LogError("VisibilityMonitor singleton is null");
            return null;
        }
        else {
            // Returns a new copy each time, so each caller can tint its own without changing the
            // shared material.
            return new Material(singleton.iconForUnknownUnit);
        }
    }

    private void init()
    {
        singleton = this;

        // The order returned here fixes each player's index in all three set arrays.
        players = FindObjectsOfType(typeof(Player)) as Player[];

        // The last local player found becomes seeingPlayer, whose view is drawn.
        foreach (Player player in players) {
            if (player.isLocalPlayer()) {
                seeingPlayer = player;
            }
        }

        visibility = new HashSet<Unit>[players.Length];
        typeDetected = new HashSet<Unit>[players.Length];
        cloaked = new HashSet<Unit>[players.Length];
        for (int i = 0; i < players.Length; i++) {
            visibility[i] = new HashSet<Unit>();
            typeDetected[i] = new HashSet<Unit>();
            cloaked[i] = new HashSet<Unit>();
        }
    }

    private void Update()
    {
        if(!hasTriggered) {
            return;
        }

        // Clearing first drops units that are no longer seen. Visibility runs before cloaking, so
        // it uses the other players' cloak sets from their last rebuild. Player p's own cloak set
        // does not matter here, because p judges only enemy units.
        resetVisibility(playerToUpdate);
        updateVisibility(playerToUpdate);
        updateCloakedUnits(playerToUpdate);
        if (players[playerToUpdate] == seeingPlayer) {
            showVisibleUnits();
        }
        // With two players, each player's sets are rebuilt every second frame.
        playerToUpdate = (playerToUpdate + 1) % players.Length;
    }

    private void resetVisibility(int player)
    {
        visibility[player].Clear();
        typeDetected[player].Clear();
        cloaked[player].Clear();
    }

    private void updateVisibility(int p)
    {
        Player player = players[p];
        if (player.isDefeated()) {
            return;
        }

        // Only the production's living mobile units act as eyes.
        for (int j = 0; j < UnitQueue.QUEUE_SIZE; j++) {
            IUnit unit = player.production.units[j];
            if (unit is MobileUnit && unit.isAlive()) {
                updateUnitVisibility(p, unit as MobileUnit);
            }
        }
    }

    private void updateUnitVisibility(int p, MobileUnit seeingUnit)
    {
        Player player = players[p];

        for (int i = 0; i < players.Length; i++) {
            Player other = players[i];
            if (other != player && !other.isDefeated()) {
                for (int j = 0; j < UnitQueue.QUEUE_SIZE; j++) {
                    IUnit otherUnit = other.production.units[j];
                    // With a MobileUnit argument, these calls resolve to the private unit-to-unit
                    // checks and not to the queries on cached sets.
                    if (canSee(seeingUnit, otherUnit)) {
                        visibility[p].Add(otherUnit as Unit);
                        if (canSeeType(seeingUnit, otherUnit)) {
                            typeDetected[p].Add(otherUnit as Unit);
                        }

                        if(!firstVisibleHasTriggered) {
                            firstVisibleHasTriggered = true;
                            Game.EventDispatcher.dispatch(Game.Events.EnemySpotted);
                        }
                    }
                }
            }
        }
    }

    private void updateCloakedUnits(int p)
    {
        Player player = players[p];
        if (player.isDefeated()) {
            return;
        }

        IUnit[] units = player.production.units;
        for(int i = 0; i < UnitQueue.QUEUE_SIZE; i++) {
            if (units[i] is Cloaker && units[i].isAlive()) {
                // Each of this player's cloakers can darken the units within its range.
                cloakNearbyUnits(units[i] as Cloaker, units, p);
            }
        }
    }

    private void cloakNearbyUnits(Cloaker cloaker, IUnit[] units, int p)
    {
        for (int i = 0; i < units.Length; i++) {
            if (units[i] is MobileUnit) {
                MobileUnit mobile = units[i] as MobileUnit;
                Vector3 pos1 = cloaker.transform.position;
                Vector3 pos2 = mobile.transform.position;

                // Friendly mobile units inside cloak range are darkened to 60% of the player
                // colour; those outside every cloaker's range go back to full colour.
                if (isDistanceLess(pos1, pos2, cloaker.cloakDistance())) {
                    cloaked[p].Add(mobile);
                    Color meshcolor = players[p].color;
                    meshcolor.r *= 0.6f;
                    meshcolor.g *= 0.6f;
                    meshcolor.b *= 0.6f;

                    mobile.GetComponent<Renderer>().material.color = meshcolor;
                }
                else if (!cloaked[p].Contains(mobile)) {
                    // A unit that an earlier cloaker darkened in this pass keeps its dark colour
                    // even when it is outside this cloaker's range. For example, a unit inside
                    // cloaker A only is darkened by A and left alone by B.
                    mobile.GetComponent<Renderer>().material.color = players[p].color;
                }
            }

        }
    }

    /// <summary>
    /// A unit counts as cloaked if it is in any player's set, as of that player's most recent
    /// rebuild.
    /// </summary>
    private bool isCloaked(Unit unit)
    {
        // a shooting ranged unit unloaks itself
        if (unit is AttackerRanged && (unit as AttackerRanged).isShooting()) {
            return false;
        }

        for (int i = 0; i < players.Length; i++) {
            if (cloaked[i].Contains(unit)) {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Applies the seeing player's cached results to each enemy mobile unit. Units not seen are
    /// hidden, and for the rest it chooses the known or unknown icon.
    /// </summary>
    private void showVisibleUnits()
    {
        for (int i = 0; i < players.Length; i++) {
            Player other = players[i];
            if (other != seeingPlayer && !other.isDefeated()) {
                for (int j = 0; j < UnitQueue.QUEUE_SIZE; j++) {
                    IUnit otherUnit = other.production.units[j];
                    bool unitIsVisible = canSee(seeingPlayer, otherUnit);
                    bool typeIsDetected = canSeeType(seeingPlayer, otherUnit);
                    if (otherUnit is MobileUnit) {
                        (otherUnit as MobileUnit).setVisible(unitIsVisible, typeIsDetected);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Both units must be living mobile units. The range starts at the default, is replaced by a
    /// UnitVisibility range, and then by a Detector's distance. A cloaked target overrides all of
    /// these with 1.00001, so even detectors must come that close. A shooting ranged target is seen
    /// at any range, whether cloaked or not.
    /// </summary>
    private bool canSee(Unit seeing, IUnit other)
    {
        if (!(seeing is MobileUnit && seeing.isAlive() && other is MobileUnit && other.isAlive())) {
            return false;
        }

        // Ranged units, when attacking can always be seen
        if (other is AttackerRanged && (other as AttackerRanged).isShooting()) {
            return true;
        }

        float detectionDist = DEFAULT_DETECTION_DIST;
        if (seeing is UnitVisibility) {
            detectionDist = (seeing as UnitVisibility).visibilityRange();
        }

        if (seeing is Detector) {
            detectionDist = (seeing as Detector).getDetectionDistance();
        }

        if (isCloaked(other as MobileUnit)) {
            detectionDist = 1.00001f;
        }

        Vector3 pos1 = seeing.transform.position;
        Vector3 pos2 = (other as MobileUnit).transform.position;

        return isDistanceLess(pos1, pos2, detectionDist);
    }

    /// <summary>
    /// Called only after canSee has succeeded, so the target is already known to be alive and
    /// within sight range.
    /// </summary>
    private bool canSeeType(Unit seeing, IUnit other)
    {
        if (!(other is MobileUnit)) {
            return false;
        }

        // Detectors can see the type regardless of distance
        if (seeing is Detector || seeing is UnitVisibility) {
            return true;
        }

        // Ranged units, when attacking can always be seen
        if (other is AttackerRanged && (other as AttackerRanged).isShooting()) {
            return true;
        }

        Vector3 pos1 = seeing.transform.position;
        Vector3 pos2 = (other as MobileUnit).transform.position;

        return isDistanceLess(pos1, pos2, TYPE_DETECTION_DIST);
    }

    /// <summary>
    /// Compares the squared distance in x-y only, strictly. With range 3, an offset of (2,2) gives
    /// 8 &lt; 9, so the unit is seen. An offset of (2,2.3) gives 9.29, so it is not.
    /// </summary>
    private bool isDistanceLess(Vector3 pos1, Vector3 pos2, float than)
    {
        return sq(pos1.x - pos2.x) + sq(pos1.y - pos2.y) < sq(than);
    }

    private float sq(float x)
    {
        return x * x;
    }
}
