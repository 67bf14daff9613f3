/*
 * Tracks which player controls one polygon and runs the capture contest for it. init sets the
 * capture time and caches all Player objects in static fields shared by every instance. Each
 * Update first finds or re-checks the capturing player, then counts down the capture timer. When
 * the timer runs out, control passes to the capturer and PolygonProductionBoost is notified.
 */
using UnityEngine;

public class PolygonCapture
{

  private const double MIN_TIME_TO_CAPTURE = 0.1;
  private const double MAX_TIME_TO_CAPTURE = 4.0;
  private static readonly Color UNCONTROLLED_COLOR = new Color(0.6f, 0.85f, 1f);

  private Vector3[] vertices;
  private Player controllingPlayer;
  private Player capturingPlayer;
  private float magnitude;
  private int nextUnitToTest;
  private double timeToCapture;

  private double remainingTimeToCapture;

  /*
   * For quick access to all units: concatenate arrays into 1D array
   * id -> unit. id = playerId * unitsPerPlayer + unitId.
   * Use units[id / 10].units[id % 10]
   */
  private static Player[] players;
  private static int numberOfUnits;

  public PolygonCapture()
  {
  }

  public void init(float magnitude, Vector3[] vertices)
  {
    // Linear in magnitude: 0 gives 0.1 s, 1 gives 4.0 s, and 0.5 gives 0.1 + 0.5 * 3.9 = 2.05 s.
    timeToCapture = MIN_TIME_TO_CAPTURE + magnitude * (MAX_TIME_TO_CAPTURE - MIN_TIME_TO_CAPTURE);

    // Re-fetched when the cache is empty or either of the first two players reads as null, which
    // is how a destroyed Unity object compares, for example after a scene change.
    if (players == null || players[0] == null || players[1] == null)
    {
      players = Object.FindObjectsOfType(typeof(Player)) as Player[];
      numberOfUnits = UnitQueue.QUEUE_SIZE * players.Length;
    }

    this.vertices = vertices;
    this.magnitude = magnitude;

    // The first uncontested Update resets this to timeToCapture; only a capture that starts on the
    // very first Update after init counts down from 1.
    remainingTimeToCapture = 1;
  }

  public void Update()
  {
    findCapturingPlayer();
    reduceCaptureTime();
  }

  public Player getController()
  {

    return controllingPlayer;
  }

  internal void setController(Player player)
  {
    controllingPlayer = player;
    PolygonProductionBoost.captured(this);
  }

  public MobileUnit getDefendingUnit()
  {
    if (controllingPlayer == null || controllingPlayer.isDefeated())
      return null;

    for (int i = 0; i < UnitQueue.QUEUE_SIZE; i++)
    {
      IUnit unit = controllingPlayer.production.units[i];
      if (unit is MobileUnit && isOnPolygon(unit as MobileUnit))
        return unit as MobileUnit;
    }

    return null;
  }

  public Color getControllerColor()
  {

    if (controllingPlayer == null)
      return UNCONTROLLED_COLOR;
    else
      return controllingPlayer.color;

  }

  public float getMagnitude()
  {
    return magnitude;
  }

  private void findCapturingPlayer()
  {
    // While nobody is capturing, one unit is tested per Update in round-robin order, so detection
    // can take up to numberOfUnits calls. Once a capturer exists, every unit is checked on each
    // call, and any qualifying unit of another player, including the controller's defenders,
    // cancels the capture.
    if (capturingPlayer == null)
    {
      /* find capturing player by testing 1 unit per round and break when a capturing player is found */
      IUnit unit = getUnit(nextUnitToTest);
      if (canCapture(unit) && isOnPolygon(unit) && unit.getPlayer() != controllingPlayer)
        capturingPlayer = unit.getPlayer();

      nextUnitToTest = (nextUnitToTest + 1) % numberOfUnits;
    } else
    {
      /* check for units of a different player */
      bool capturingPlayerHasUnit = false;
      for (int testUnit = 0; testUnit < numberOfUnits; testUnit++)
      {
        IUnit unit = getUnit(testUnit);
        if (canCapture(unit) && isOnPolygon(unit))
        {
          if (capturingPlayer == unit.getPlayer())
            capturingPlayerHasUnit = true;
          else
          {
            capturingPlayer = null;
            return;
          }
        }
      }

      if (!capturingPlayerHasUnit)
        capturingPlayer = null;
    }
  }

  private IUnit getUnit(int number)
  {
    // Example: id 2 * QUEUE_SIZE + 3 is slot 3 of players[2].
    int playerNumber = number / UnitQueue.QUEUE_SIZE;
    int unitNumber = number % UnitQueue.QUEUE_SIZE;

    Player player = players[playerNumber];
    if (player == null || player.isDefeated())
      return null;

    return player.production.getUnit(unitNumber);
  }

  private bool canCapture(IUnit unit)
  {
    // Defenders count only for the controlling player, so they can contest a capture but can never
    // start one.
    return unit != null && unit.isAlive() &&
    (
        unit is AttackerUnit ||
    (unit is Defender && unit.getPlayer() == controllingPlayer) ||
        unit is Infantry
    );
  }

  private bool isOnPolygon(IUnit unit)
  {
    if (!(unit is MobileUnit))
      return false;


    // A point is inside when it is not strictly left of any edge. This requires a convex polygon
    // with vertices running clockwise in x-y; points on an edge count as inside, and z is ignored.
    for (int i = 0; i < vertices.Length; i++)
    {
      Vector3 start = vertices[i];
      Vector3 end = vertices[(i + 1) % vertices.Length];
      if (isLeft(start, end, (unit as MobileUnit).transform.position))
        return false;
    }

    return true;
  }

  /**
   * Tests if a unit is left of a line.
   * Only works if the 3D polygon points have x,y on floor, z vertical. 
   */
  private bool isLeft(Vector3 a, Vector3 b, Vector3 point)
  {
    // This is the 2D cross product: for a=(0,0), b=(1,0) and point (0,1) it is 1*1 - 0*0 = 1 > 0,
    // so the point is left of the line.
    return ((b.x - a.x) * (point.y - a.y) - (b.y - a.y) * (point.x - a.x)) > 0;
  }

  private void reduceCaptureTime()
  {
    if (capturingPlayer != null && capturingPlayer != controllingPlayer)
    {
      remainingTimeToCapture -= GameTime.deltaTime;
      if (remainingTimeToCapture <= 0)
      {
        controllingPlayer = capturingPlayer;
        capturingPlayer = null;

        PolygonProductionBoost.captured(this);
      }
    } else
    {
      // Any Update without an active capturer resets the timer, so interrupted progress is lost.
      remainingTimeToCapture = timeToCapture;
    }

    // A defeated controller leaves the polygon uncontrolled.
    if (controllingPlayer != null && controllingPlayer.isDefeated())
      controllingPlayer = null;
  }
}
