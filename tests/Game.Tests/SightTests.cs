using UnityEngine;
using Xunit;

/// <summary>
/// Sight: an enemy shows within sight range (3), as the unknown-unit icon until it comes close
/// enough for its type; detectors see farther (5); a cloaker hides its friends to about 1.
/// </summary>
public class SightTests
{
	// The enemy's line in the start's objects listing: where it stands, its material and colour.
	static void listed(string line)
	{
		Assert.Matches(@"AttackerStrong\(Clone\) " + line, TestGame.command("objects"));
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
		listed(@"\(2, 3, 0\) at [0-9.,]+ material AttackerStrong[ ()A-Za-z]* colour 1,0,0 hidden");

		enemy.transform.position = new Vector3(0.5f, 3, 0);
		TestGame.command("run 0.2");
		listed(@"\(0.5, 3, 0\) at [0-9.,]+ material iconForUnknownUnit \(Instance\) colour 1,0,0 shown");

		enemy.transform.position = new Vector3(-1.1f, 3, 0);
		TestGame.command("run 0.2");
		listed(@"\([-0-9.]+, [-0-9.]+, 0\) at [0-9.,]+ material AttackerStrong[ ()A-Za-z]* colour 1,0,0 shown");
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

	[Fact]
	public void aUnitShownBeforeItsStartRanKeepsAMaterial()
	{
		TestGame.level("Level1");
		// As VisibilityMonitor may show a unit spawned in the same frame; a unit left without a
		// material stopped the cloak pass, and with it all sight, until it died.
		GameObject unit = (GameObject)Object.Instantiate(Resources.Load("AttackerFast"), new Vector3(1, 1, 0), Quaternion.identity);
		unit.GetComponent<MobileUnit>().setVisible(true, false);
		Assert.Contains("AttackerFast(Clone) (1, 1, 0) at 526.15,355.38 material AttackerFast", TestGame.command("objects"));
	}

	[Fact]
	public void aFriendBesideOneCloakerStaysDarkenedWhenAnotherIsFarAway()
	{
		Battle.start("Bonus1");
		Battle.unit<Cloaker>(Battle.me, 0).transform.position = new Vector3(0, 3, 0);
		MobileUnit friend = Battle.unit<AttackerFast>(Battle.me);
		friend.transform.position = new Vector3(0.5f, 3, 0);
		TestGame.command("run 0.2");
		Assert.Equal(0.6f, friend.GetComponent<Renderer>().material.color.g, 3);
	}
}
