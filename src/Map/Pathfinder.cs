using System.Collections.Generic;
using UnityEngine;

namespace Map
{
  /// <summary>
  /// Finds a unit's way round the walls: straight where it can go straight, otherwise an A* search
  /// over the polygons' graph.
  /// </summary>
  internal class Pathfinder
  {
    private static Pathfinder instance;

    internal static Pathfinder getInstance()
    {
      if (instance == null)
        instance = new Pathfinder();
      return instance;
    }

    /// <summary>
    /// The waypoints are new objects that the unit destroys as it passes them; the last one is
    /// always the destination itself.
    /// </summary>
    internal List<GameObject> getPath(Vector3 from, Vector3 to)
    {
      List<GameObject> path = new List<GameObject>();

      if (!MapInspector.hasWideDirectLine(from, to))
      {
        foreach (Vertex vertex in findRoute(from, to))
          path.Add(createWaypoint(vertex.position));
      }

      path.Add(createWaypoint(to));
      return path;
    }

    /// <summary>
    /// The vertices from the one nearest the start to the one nearest the goal; empty with no graph
    /// or no route.
    /// </summary>
    private List<Vertex> findRoute(Vector3 from, Vector3 to)
    {
      List<Vertex> route = new List<Vertex>();
      PathfinderGraph graph = PathfinderGraph.getInstance();
      if (graph == null)
        return route;

      Vertex start = nearestVertex(graph, from, true);
      Vertex goal = nearestVertex(graph, to, false);
      if (start == null || goal == null)
        return route;

      // The search state lives in the vertices, so every vertex is reset before each search.
      foreach (Vertex vertex in graph.vertices)
      {
        vertex.distanceFromStart = float.MaxValue;
        vertex.distanceToGoal = (goal.position - vertex.position).magnitude;
        vertex.previousVertex = null;
      }
      start.distanceFromStart = 0;

      List<Vertex> open = new List<Vertex>();
      HashSet<Vertex> closed = new HashSet<Vertex>();
      open.Add(start);

      while (open.Count > 0)
      {
        // The open vertex with the shortest estimated whole way goes next.
        Vertex current = open[0];
        foreach (Vertex vertex in open)
        {
          if (vertex.distanceFromStart + vertex.distanceToGoal < current.distanceFromStart + current.distanceToGoal)
            current = vertex;
        }

        if (current == goal)
        {
          for (Vertex vertex = goal; vertex != null; vertex = vertex.previousVertex)
            route.Insert(0, vertex);
          return route;
        }

        open.Remove(current);
        closed.Add(current);

        foreach (Edge edge in current.edges)
        {
          Vertex neighbor = edge.neighborOf(current);
          float distance = current.distanceFromStart + edge.distance;
          if (closed.Contains(neighbor) || distance >= neighbor.distanceFromStart)
            continue;

          neighbor.distanceFromStart = distance;
          neighbor.previousVertex = current;
          if (!open.Contains(neighbor))
            open.Add(neighbor);
        }
      }

      return route;
    }

    /// <summary>
    /// The nearest vertex that the point reaches directly (leaving) or that reaches the point
    /// directly; null if there is none.
    /// </summary>
    private Vertex nearestVertex(PathfinderGraph graph, Vector3 point, bool leaving)
    {
      Vertex nearest = null;
      float nearestDistance = float.MaxValue;

      foreach (Vertex vertex in graph.vertices)
      {
        float distance = (vertex.position - point).magnitude;
        if (distance >= nearestDistance)
          continue;

        bool direct = leaving ? MapInspector.hasWideDirectLine(point, vertex.position)
                              : MapInspector.hasWideDirectLine(vertex.position, point);
        if (direct)
        {
          nearest = vertex;
          nearestDistance = distance;
        }
      }

      return nearest;
    }

    private GameObject createWaypoint(Vector3 position)
    {
      GameObject waypoint = new GameObject();
      waypoint.name = "MovePath";
      waypoint.transform.position = new Vector3(position.x, position.y, 0);
      return waypoint;
    }
  }
}
