using UnityEngine;
using Map;
using Xunit;

/// <summary>
/// Territory: an attacker standing alone in a polygon captures it after a time that grows with its
/// size (3.61 seconds here); the polygon takes its owner's colour; the other side's polygons slow
/// one's production and one's own speed it up.
/// </summary>
public class TerritoryTests
{
	static Polygon polygon(int id)
	{
		return GameObject.Find("Polygon " + id).GetComponent<Polygon>();
	}

	/// <summary>A polygon's middle on the units' plane (the polygon itself lies below it).</summary>
	static Vector3 centre(int id)
	{
		Vector3 position = polygon(id).transform.position;
		return new Vector3(position.x, position.y, 0);
	}

	[Fact]
	public void aUnitOrderedIntoAPolygonCapturesItInItsOwnersColour()
	{
		Battle.start("Level1");
		MobileUnit strong = Battle.unit<AttackerStrong>(Battle.me);
		strong.transform.position = new Vector3(-4, 0, 0);
		TestGame.command("run 0.2");
		TestGame.command("click " + Battle.screen(strong.transform.position));
		TestGame.command("click " + Battle.screen(polygon(1).transform.position) + " right");
		Assert.Null(polygon(1).getControllingPlayer());
		Assert.Contains("Polygon 1 (-2.25, 0, -0.9) at 376.15,401.54 material polygon colour 0.74,0.9,1", TestGame.command("objects"));

		TestGame.command("run 8");
		Assert.Equal(Battle.me, polygon(1).getControllingPlayer());
		Assert.Contains("Polygon 1 (-2.25, 0, -0.9) at 376.15,401.54 material polygon colour 0.82,1,0.82", TestGame.command("objects"));
	}

	[Fact]
	public void captureTakesItsTimeAndNeedsAnUncontestedAttacker()
	{
		Battle.start("Level3");
		MobileUnit strong = Battle.unit<AttackerStrong>(Battle.me);
		strong.transform.position = centre(2);
		TestGame.command("run 3.2");
		Assert.Null(polygon(2).getControllingPlayer());
		TestGame.command("run 0.6");
		Assert.Equal(Battle.me, polygon(2).getControllingPlayer());

		// An enemy attacker inside stops the capture; a defender can hold but never take one.
		Battle.unit<AttackerStrong>(Battle.me, 1).transform.position = centre(5) + new Vector3(-1.5f, 0, 0);
		Battle.unit<AttackerStrong>(Battle.ai).transform.position = centre(5) + new Vector3(1.5f, 0, 0);
		Battle.unit<Defender>(Battle.me).transform.position = centre(6);
		TestGame.command("run 5");
		Assert.Null(polygon(5).getControllingPlayer());
		Assert.Null(polygon(6).getControllingPlayer());
	}

	[Fact]
	public void theOtherSidesCapturesSlowProductionAndOnesOwnSpeedItUp()
	{
		Battle.start("Level1");
		Assert.Equal(1.5f, PolygonProductionBoost.getModifier(Battle.me), 3);

		// The AI takes the three polygons of the lower row beside the player's: 0.81 of 3.24 held
		// is the player's.
		for (int i = 1; i <= 3; i++)
			Battle.unit<AttackerStrong>(Battle.ai, i - 1).transform.position = centre(i);
		TestGame.command("run 4");
		Assert.Equal(Battle.ai, polygon(3).getControllingPlayer());
		Assert.Equal(0.75f, PolygonProductionBoost.getModifier(Battle.me), 3);

		// The player takes two of the upper row: half of what is held.
		Battle.unit<AttackerStrong>(Battle.me).transform.position = centre(4);
		Battle.unit<AttackerStrong>(Battle.me, 1).transform.position = centre(5);
		TestGame.command("run 4");
		Assert.Equal(Battle.me, polygon(5).getControllingPlayer());
		Assert.Equal(1f, PolygonProductionBoost.getModifier(Battle.me), 3);
	}
}
