using System.Collections.Generic;

namespace Map
{
  /// <summary>
  /// The graph of the map: one vertex per polygon, joined to each polygon it shares a corner with.
  /// </summary>
  internal class PathfinderGraph
  {
    /// <summary>
    /// Null until the first map is built, which the pathfinder takes as no graph.
    /// </summary>
    private static PathfinderGraph instance;

    internal List<Vertex> vertices = new List<Vertex>();

    // The corners of each vertex's polygon, at the same index as the vertex.
    private List<PolygonCorner[]> vertexCorners = new List<PolygonCorner[]>();

    internal static void clear()
    {
      instance = new PathfinderGraph();
    }

    internal static PathfinderGraph getInstance()
    {
      return instance;
    }

    /// <summary>
    /// Neighbours share a corner object, since a corner names every polygon it belongs to.
    /// </summary>
    internal void addVertex(Polygon polygon, PolygonCorner[] corners)
    {
      Vertex vertex = new Vertex(polygon.transform.position);

      for (int i = 0; i < vertices.Count; i++)
      {
        if (sharesCorner(vertexCorners[i], corners))
          new Edge(vertices[i], vertex);
      }

      vertices.Add(vertex);
      vertexCorners.Add(corners);
    }

    private bool sharesCorner(PolygonCorner[] first, PolygonCorner[] second)
    {
      for (int i = 0; i < first.Length; i++)
      {
        for (int j = 0; j < second.Length; j++)
        {
          if (first[i] == second[j])
            return true;
        }
      }
      return false;
    }
  }
}
