using UnityEngine;
using Xunit;

/// <summary>
/// Sight: an enemy shows within sight range (3), as the unknown-unit icon until it comes close
/// enough for its type; detectors see farther (5); a cloaker hides its friends to about 1.
/// </summary>
public class SightTests
{
	static bool unknown(MobileUnit unit)
	{
		return unit.GetComponent<Renderer>().material.name.StartsWith("iconForUnknownUnit");
	}

	// An attacker of each side, 4 apart: the enemy is hidden.
	static MobileUnit outOfSight(string level)
	{
		Battle.start(level);
		Battle.unit<AttackerStrong>(Battle.me).transform.position = new Vector3(-2, 3, 0);
		MobileUnit enemy = Battle.unit<AttackerStrong>(Battle.ai);
		enemy.transform.position = new Vector3(2, 3, 0);
		TestGame.command("run 0.2");
		Assert.False(enemy.isVisible());
		return enemy;
	}

	[Fact]
	public void anEnemyShowsWithinSightAndItsTypeOnlyUpClose()
	{
		MobileUnit enemy = outOfSight("Level1");
		Assert.Matches(@"AttackerStrong\(Clone\) \(2, 3, 0\) at [0-9.,]+ colour 1,0,0 hidden", TestGame.command("objects"));

		enemy.transform.position = new Vector3(0.5f, 3, 0);
		TestGame.command("run 0.2");
		Assert.True(enemy.isVisible());
		Assert.True(unknown(enemy));

		enemy.transform.position = new Vector3(-1.1f, 3, 0);
		TestGame.command("run 0.2");
		Assert.True(enemy.isVisible());
		Assert.False(unknown(enemy));
	}

	[Fact]
	public void aDetectorSeesFartherAndACloakerHidesItsFriends()
	{
		MobileUnit enemy = outOfSight("Level3");
		Battle.unit<Detector>(Battle.me).transform.position = new Vector3(-2, 4, 0);
		TestGame.command("run 0.2");
		Assert.True(enemy.isVisible());

		// Beside a cloaker the enemy no longer shows at 2 but only at about 1, darkened to 60% of
		// its colour.
		Battle.unit<Detector>(Battle.me).transform.position = new Vector3(30, 0, 0);
		Battle.unit<Cloaker>(Battle.ai).transform.position = new Vector3(1, 4, 0);
		enemy.transform.position = new Vector3(0, 3, 0);
		TestGame.command("run 0.2");
		Assert.False(enemy.isVisible());
		Assert.Equal(0.6f, enemy.GetComponent<Renderer>().material.color.r, 3);
		enemy.transform.position = new Vector3(-1.1f, 3, 0);
		TestGame.command("run 0.2");
		Assert.True(enemy.isVisible());
	}
}
