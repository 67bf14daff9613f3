/*
 * Marks one polygon corner and lists the ids of every polygon it belongs to, so neighbouring
 * polygons can share a corner. When both players have loaded, it triggers the one-time polygon
 * build.
 */
using Game;
using UnityEngine;

namespace Map
{
  /**
   * Defines one corner of a (convex) polygon.
   */
  public class PolygonCorner : MonoBehaviour, EventObserver
  {
    private Events trigger = Events.BothPlayersLoaded;
    public int[] polygons;

    public bool hasPolygon(int id)
    {
      for (int i = 0; i < polygons.Length; i++)
      {
        if (polygons[i] == id)
          return true;
      }
      return false;
    }

    void Awake()
    {
      PolygonBuilder.init();
      EventDispatcher.listenForEvent(trigger, this);
    }

    public void onEvent(Events eventType)
    {
      PolygonBuilder.buildOnce();
    }
  }
}
