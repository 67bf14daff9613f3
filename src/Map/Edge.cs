/*
 * Connects two pathfinding vertices with an undirected edge whose length is the distance between
 * their positions, and registers itself in both vertices' edge lists when constructed; since
 * Vertex sets z to 0, that distance lies in the x-y plane.
 */
using UnityEngine;

namespace Map
{
  internal class Edge
  {

    internal Vertex vertex1;
    internal Vertex vertex2;

    internal float distance;

    internal Edge(Vertex v1, Vertex v2)
    {
      vertex1 = v1;
      vertex2 = v2;
      Vector3 pos1 = v1.position;
      Vector3 pos2 = v2.position;
      distance = (pos1 - pos2).magnitude;

      v1.edges.Add(this);
      v2.edges.Add(this);
    }

    /// <summary>
    /// Returns vertex2 for vertex1, and vertex1 for any other vertex, including one that is not on
    /// this edge.
    /// </summary>
    internal Vertex neighborOf(Vertex v)
    {
      if (v == vertex1)
        return vertex2;
      else
        return vertex1;
    }
  }
}
