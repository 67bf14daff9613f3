using UnityEngine;
using Map;
using Xunit;

/// <summary>
/// Parts placed in the level's scene: the guard placed for the player, the polygon it owns from the
/// start, and the supply crate that makes its way to the guard and heals it.
/// </summary>
public class SceneUnitTests
{
	[Fact]
	public void theGuardAndItsPolygonAreThePlayersAndTheCrateHealsTheGuard()
	{
		TestGame.level("Level1");
		Player player = GameObject.Find("Player").GetComponent<Player>();
		Unit guard = GameObject.Find("Guard").GetComponent<Unit>();
		Assert.Equal(player, guard.getPlayer());
		Assert.Equal(player, GameObject.Find("Polygon 0").GetComponent<Polygon>().getControllingPlayer());
		Assert.Contains("Guard (-6.2, 0.2, 0) at 193.85,392.31 material Defender colour 0,1,0 shown", TestGame.command("objects"));

		// Set-up is paused, so nothing but the crate heals the guard.
		guard.addHealth(-0.5);
		TestGame.command("run 2");
		Assert.NotNull(GameObject.Find("Supply"));
		Assert.Equal(0.5, guard.getHealth(), 6);
		TestGame.command("run 3");
		Assert.Null(GameObject.Find("Supply"));
		Assert.Equal(0.51, guard.getHealth(), 6);
	}

	[Fact]
	public void aCrateWhoseTargetHasNoHealthIsThrownAway()
	{
		TestGame.level("Level1");
		Unit guard = GameObject.Find("Guard").GetComponent<Unit>();
		guard.addHealth(-1);
		Engine.frame();
		Assert.Null(GameObject.Find("Supply"));
		Assert.Equal(0, guard.getHealth());
	}
}
