using System.Collections.Generic;
using System.Linq;
using Map;
using UnityEngine;
using Xunit;

/// <summary>
/// Units find their way round walls: the pathfinder's graph of polygons and its A* search, and a
/// move order in a level.
/// </summary>
public class PathfinderTests
{
	// A wall along x = 0 from y = -3 to 3.
	static void wall()
	{
		GameObject go = new GameObject("Wall");
		go.AddComponent<BoxCollider>().size = new Vector3(0.5f, 6, 2);
	}

	// Inactive, so that the polygon's and corners' Awake (which want a whole scene) do not run.
	static T inactive<T>(Vector3 position) where T : Component
	{
		GameObject go = new GameObject(typeof(T).Name);
		go.SetActive(false);
		go.transform.position = position;
		return go.AddComponent<T>();
	}

	static Vector3 addPolygon(Vector3 position, params PolygonCorner[] corners)
	{
		PathfinderGraph.getInstance().addVertex(inactive<Polygon>(position), corners);
		return position;
	}

	static List<Vector3> positions(List<GameObject> path)
	{
		Assert.All(path, waypoint => Assert.Equal("MovePath", waypoint.name));
		return path.Select(waypoint => waypoint.transform.position).ToList();
	}

	[Fact]
	public void aPathBehindAWallGoesRoundItsNearerEnd()
	{
		Engine.reset();
		wall();
		PathfinderGraph.clear();
		PolygonCorner leftTop = inactive<PolygonCorner>(new Vector3(-2, 3, 0)), rightTop = inactive<PolygonCorner>(new Vector3(2, 3, 0));
		PolygonCorner leftBottom = inactive<PolygonCorner>(new Vector3(-2, -3, 0)), rightBottom = inactive<PolygonCorner>(new Vector3(2, -3, 0));
		// The right polygon is nearer the start than the left one, but behind the wall; the far
		// end of the wall is the longer way round.
		Vector3 left = addPolygon(new Vector3(-2.6f, 0, 0), leftTop, leftBottom);
		Vector3 right = addPolygon(new Vector3(1.5f, 0, 0), rightTop, rightBottom);
		Vector3 top = addPolygon(new Vector3(0, 5, 0), leftTop, rightTop);
		addPolygon(new Vector3(0, -9, 0), leftBottom, rightBottom);

		Vector3 to = new Vector3(2.5f, 0, 0);
		List<Vector3> path = positions(Pathfinder.getInstance().getPath(new Vector3(-0.5f, 0, 0), to));

		Assert.Equal(new List<Vector3> { left, top, right, to }, path);
	}

	[Fact]
	public void aPathInSightOrWithoutARouteIsTheEndPointAlone()
	{
		Engine.reset();
		wall();
		PathfinderGraph.clear();
		// Two polygons on either side of the wall that share no corner: no route between them.
		addPolygon(new Vector3(-2, 0, 0), inactive<PolygonCorner>(new Vector3(-2, 3, 0)));
		addPolygon(new Vector3(2, 0, 0), inactive<PolygonCorner>(new Vector3(2, 3, 0)));

		Vector3 above = new Vector3(2, 4, 0), behind = new Vector3(1, 0, 0);
		Assert.Equal(new List<Vector3> { above }, positions(Pathfinder.getInstance().getPath(new Vector3(-2, 4, 0), above)));
		Assert.Equal(new List<Vector3> { behind }, positions(Pathfinder.getInstance().getPath(new Vector3(-1, 0, 0), behind)));
	}

	static string at(Vector3 world)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(world);
		return (int)screen.x + " " + (int)(Screen.height - screen.y);
	}

	[Fact]
	public void aUnitOrderedBehindTheWallGoesRoundItAndStopsThere()
	{
		TestGame.level("Level2");
		TestGame.play();
		// The player's units take no damage, so that the AI's units near the way stop none.
		TestGame.find<CheatMode>().cheatingPlayer = GameObject.Find("Player").GetComponent<Player>();
		// The level's wall stands in the lower row of polygons; ways past it go round its upper end.
		GameObject wall = GameObject.Find("Wall");
		Vector3 centre = wall.transform.position, half = wall.GetComponent<BoxCollider>().size / 2;
		float end = centre.y + half.y;
		// A fast attacker of the player's, left of the wall below its end, ordered to its right.
		GameObject go = (GameObject)Object.Instantiate(Resources.Load("AttackerFast"));
		go.SetActive(false);
		go.AddComponent<ControlledUnit>().player = GameObject.Find("Player").GetComponent<Player>();
		go.SetActive(true);
		go.transform.position = new Vector3(centre.x - 1.5f, end - 1, 0);
		MobileUnit unit = go.GetComponent<MobileUnit>();
		Vector3 to = new Vector3(centre.x + 1.5f, end - 2, 0);
		Assert.False(MapInspector.hasWideDirectLine(unit.transform.position, to));

		TestGame.command("click " + at(unit.transform.position));
		TestGame.command("click " + at(to) + " right");
		Assert.True(unit.isMoving());

		float highest = unit.transform.position.y;
		for (int i = 0; i < 2500 && unit.isMoving(); i++) {
			Engine.frame();
			Vector3 position = unit.transform.position;
			highest = System.Math.Max(highest, position.y);
			// Never beside the wall below its end (a unit is 0.5 in radius).
			Assert.False(System.Math.Abs(position.x - centre.x) < half.x + 0.5f && position.y < end, "at " + position);
		}

		Assert.False(unit.isMoving());
		Assert.True(highest > end + 0.5f, "highest " + highest);
		// The clicked pixel is the point ordered, within a pixel's width of the map.
		Assert.InRange((unit.transform.position - to).magnitude, 0, 0.05f);
	}
}
