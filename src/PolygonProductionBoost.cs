using System.Collections.Generic;
using UnityEngine;

/**
 * Used to boost the production speed of units if the player controls some polygons.
 * 
 * Use getModifier()
 */
public class PolygonProductionBoost
{

  /// <summary>
  /// Production speed factor ranges from 0.5 with no held area to 1.5 with every held area.
  /// </summary>
  private const float MIN_MODIFIER = 0.5f;
  private const float MAX_MODIFIER = 1.5f;

  /// <summary>
  /// While less than this total squared magnitude is held by anyone, production is pulled toward
  /// the maximum.
  /// </summary>
  private const float EARLY_GAME_CONTROL = 3f;
  private const float EARLY_GAME_BOOST = 1.5f;

  private static Dictionary<Player, float> modifiers;
  private static IList<PolygonCapture> captures;
  private static Player[] players;

  private static float totalValue;

  /**
   * Resets the state
   */
  public static void reset()
  {
    modifiers = new Dictionary<Player, float>();
    captures = new List<PolygonCapture>();
    players = Object.FindObjectsOfType(typeof(Player)) as Player[];
  }

  /**
   * Get the production boost factor
   */
  public static float getModifier(Player player)
  {
    // A player seen for the first time gets a placeholder of 1, and the value is then recalculated
    // at once.
    if (!modifiers.ContainsKey(player))
    {
      modifiers.Add(player, 1f);
      calculateModifiers();
    }

    return modifiers[player];
  }

  /**
   * Must be called from PolygonCapture if the polygon is captured.
   */
  public static void captured(PolygonCapture capture)
  {
    // A polygon is registered on its first capture; polygons never captured do not count in any
    // total.
    if (!captures.Contains(capture))
    {
      captures.Add(capture);
    }
    calculateModifiers();
  }

  /**
   * Percent of polygons controlled by player
   */
  public static int getControlPercent(Player player)
  {
    float controlValue = 0;
    float totalValue = 0;

    for (int i = 0; i < captures.Count; i++)
    {
      PolygonCapture capture = captures[i];
      // Weight is magnitude squared, so larger areas count for much more.
      float captureValue = capture.getMagnitude() * capture.getMagnitude();
      Player controller = capture.getController();

      if (controller != null)
      {
        totalValue += captureValue;
      }

      if (controller == player)
      {
        controlValue += captureValue;
      }
    }

    // With nothing held, both sides report 50 percent.
    if (totalValue <= 0)
      return 50;
    else
      return (int) (controlValue / totalValue * 100f);
  }

  /**
   * Calculate the bonus for each player.
   * 
   * Actually happens not very often. Could possibly be improved (not on every polygon update)
   */
  private static void calculateModifiers()
  {
		foreach (Player player in players) {
			float newModifier = calculateModifier(player);
			modifiers [player] = newModifier;
		}
  }

  private static float calculateModifier(Player player)
  {
    float controlValue = 0;
    float totalValue = 0;

    for (int i = 0; i < captures.Count; i++)
    {
      PolygonCapture capture = captures[i];
      float captureValue = capture.getMagnitude() * capture.getMagnitude();
      Player controller = capture.getController();

      if (controller != null)
      {
        totalValue += captureValue;
      }

      if (controller == player)
      {
        controlValue += captureValue;
      }
    }

    // With no held polygons, every player gets the full boost.
    if (totalValue <= 0)
      return MAX_MODIFIER;

    float modifier = controlValue / totalValue;

    // Linear mix, for example a 25 percent share gives 1.5 * 0.25 + 0.5 * 0.75 = 0.75.
    float value = MAX_MODIFIER * modifier + MIN_MODIFIER * (1 - modifier);

    /* extra boost early in the game */
    if (totalValue < EARLY_GAME_CONTROL)
    {
      float earlyGameModifier = 1 - totalValue / EARLY_GAME_CONTROL;
      // With a total of 1.5 the early factor is 0.5, so 0.75 becomes 1.5 * 0.5 + 0.75 * 0.5 =
      // 1.125.
      value = MAX_MODIFIER * earlyGameModifier + value * (1 - earlyGameModifier);
    }

    if (player.isAI())
    {
      value *= 1 + AdvantageForAIPlayer.getProductionAdvantage();

      // The AI bonus is capped at MAX_MODIFIER, but human players are not clamped here.
      if (value > MAX_MODIFIER)
        value = MAX_MODIFIER;
    }

    return value;
  }
}
