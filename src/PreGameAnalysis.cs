using System.Collections.Generic;
using Map;
using UnityEngine;

/**
 * Analyses the map and the players once, when the level has loaded,
 * and writes what the experts read without a check.
 */
internal class PreGameAnalysis : AbstractExpert
{
    public PreGameAnalysis(Blackboard blackboard) : base(blackboard) { }

    public override void run()
    {
        Player me = blackboard.read(Blackboard.Field.Me) as Player;
        Player[] players = Object.FindObjectsOfType(typeof(Player)) as Player[];
        foreach (Player player in players)
        {
            if (player != me)
            {
                blackboard.write(Blackboard.Field.Opponent, player);
                blackboard.write(Blackboard.Field.EnemyBase, player.getBaseNode());
            }
        }

        // One area at each polygon, so exploring the areas covers the map.
        Polygon[] polygons = Object.FindObjectsOfType(typeof(Polygon)) as Polygon[];
        List<Area> areas = new List<Area>();
        foreach (Polygon polygon in polygons)
        {
            areas.Add(new Area(polygon.transform.position));
        }
        blackboard.write(Blackboard.Field.Polygons, polygons);
        blackboard.write(Blackboard.Field.Areas, areas);

        // No enemy unit is known before the game starts.
        blackboard.write(Blackboard.Field.EnemyUnits, new EnemyUnit[0]);
    }
}
