/*
 * Builds every map polygon once per scene from the PolygonCorner objects in it. Each corner's
 * Awake clears the singleton, and the first corner told of the load event creates the builder. The
 * builder gathers all corners and polygons, then builds each polygon id that has at least three
 * corners, from 0 up to the highest id any corner lists.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Map
{
  /**
   * Finds all polygon corners of all polygons and makes sure they define a legal polygon.
   */
  public class PolygonBuilder
  {
    private static PolygonBuilder singleton;

    /// <summary>
    /// Static so that getPolygonCorners can be called without an instance; it stays null until the
    /// first build runs.
    /// </summary>
    private static PolygonCorner[] allCorners;
    private Polygon[] allPolygons;

    public static void init()
    {
      singleton = null;
    }

    public static void buildOnce()
    {
      if (singleton == null)
      {
        singleton = new PolygonBuilder();
        singleton.build();
      }
    }

    private void build()
    {
      allCorners = Object.FindObjectsOfType(typeof(PolygonCorner)) as PolygonCorner[];
      allPolygons = Object.FindObjectsOfType(typeof(Polygon)) as Polygon[];
      
      // Both are emptied before buildPolygons adds anything, so only this build's polygons are
      // tracked; reset also creates the capture list that PolygonCapture notifications add to.
      PolygonProductionBoost.reset();
      PathfinderGraph.clear();

      buildPolygons();
    }

    private void buildPolygons()
    {
      int highestId = highestPolygonId();

      // Ids are expected to be contiguous; an id that no corner lists, such as 2 when corners list
      // 0, 1 and 3, gets zero corners and only a warning.
      for (int id = 0; id <= highestId; id++)
      {
        PolygonCorner[] corners = getPolygonCorners(id);

        if (corners.Length >= 3)
        {
          buildPolygon(corners, id);
        } else
        {
          Debug.LogWarning("Polygon " + id + " has " + corners.Length + " corners");
        }
      }
    }

    public static PolygonCorner[] getPolygonCorners(int polygonId)
    {
      List<PolygonCorner> list = new List<PolygonCorner>();

      for (int i = 0; i < allCorners.Length; i++)
      {
        PolygonCorner corner = allCorners[i];
        if (corner.hasPolygon(polygonId))
        {
          list.Add(corner);
        }
      }

      return list.ToArray();
    }

    private void buildPolygon(PolygonCorner[] corners, int id)
    {
      // PhotonNetwork.offlineMode always reads true in this program, so this branch always runs.
      if (PhotonNetwork.offlineMode || PhotonNetwork.isMasterClient || !PhotonNetwork.connected)
      {
        Polygon polygon = null;

        for (int i = 0; i < allPolygons.Length; i++)
        {
          if (allPolygons[i].id == id)
            polygon = allPolygons[i];
        }

        // If no scene Polygon has this id, one is created from the Polygon prefab; if several
        // match, the last one in allPolygons is used.
        if (polygon == null)
        {
          GameObject polygonObject = PhotonNetwork.Instantiate("Polygon", new Vector3(0, 0, 0), Quaternion.identity, 0);
          polygonObject.name = "Polygon";
          polygon = polygonObject.GetComponent<Polygon>();
          polygon.id = id;

          Debug.LogWarning("Could not find polygon with id " + id);
        }

        polygon.build(id);

        PathfinderGraph.getInstance().addVertex(polygon, corners);
      }
    }

    private int highestPolygonId()
    {
      int highestId = -1;

      for (int i = 0; i < allCorners.Length; i++)
      {
        PolygonCorner corner = allCorners[i];
        for (int j = 0; j < corner.polygons.Length; j++)
        {
          int id = corner.polygons[j];
          if (id > highestId)
            highestId = id;
        }
      }

      return highestId;
    }
  }
}
