using System.Collections.Generic;
using UnityEngine;

namespace Map
{
  /// <summary>
  /// Pathfinding node; the distance fields and previousVertex are scratch state for a search.
  /// </summary>
  internal class Vertex
  {

    internal Vector3 position;
    internal List<Edge> edges = new List<Edge>();

    internal float distanceFromStart = 0;
    internal float distanceToGoal = 0;
    internal Vertex previousVertex;

    internal Vertex(Vector3 position)
    {
      // make z position 0 so that in debug view all lines are clear
      this.position = new Vector3(position.x, position.y, 0);
    }

    public override string ToString()
    {
      return "Vertex " + this.position;
    }
  }
}
