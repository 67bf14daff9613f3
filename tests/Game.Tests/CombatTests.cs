using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Combat: melee on contact by each type's firepower and toughness, more damage to a flanked unit,
/// ranged fire within range only, and a killed unit going back to its base's queue.
/// </summary>
public class CombatTests
{
	[Fact]
	public void aClickedEnemyIsFoughtAndKilledAndComesBackFromItsQueue()
	{
		Battle.start("Level1");
		MobileUnit strong = Battle.unit<AttackerStrong>(Battle.me);
		MobileUnit fast = Battle.unit<AttackerFast>(Battle.ai);
		strong.transform.position = new Vector3(-3, 0, 0);
		fast.transform.position = new Vector3(-3, 1.5f, 0);
		TestGame.command("run 0.2");

		TestGame.command("click " + Battle.screen(strong.transform.position));
		TestGame.command("click " + Battle.screen(fast.transform.position));
		TestGame.command("run 4");
		// The fast unit (firepower 1) dies first; the strong one (2.2) lives on.
		Assert.False(fast.isAlive());
		Assert.True(strong.isAlive() && strong.getHealth() < 1);
		Assert.Equal(Battle.ai.production.transform.position, fast.transform.position);

		for (int i = 0; i < UnitQueue.QUEUE_SIZE && !fast.isAlive(); i++) {
			Battle.ai.production.speedUpProgress();
			Engine.frame();
		}
		Assert.True(fast.isAlive());
		Assert.Equal(1, fast.getHealth());
	}

	static double damageTaken(params Vector3[] enemies)
	{
		Battle.start("Level1");
		MobileUnit strong = Battle.unit<AttackerStrong>(Battle.me);
		strong.transform.position = new Vector3(0, 3, 0);
		for (int i = 0; i < enemies.Length; i++)
			Battle.unit<AttackerFast>(Battle.ai, i).transform.position = strong.transform.position + enemies[i];
		TestGame.command("run 0.1");
		double health = strong.getHealth();
		TestGame.command("run 1");
		return health - strong.getHealth();
	}

	[Fact]
	public void enemiesOnOppositeSidesDoDoubleDamage()
	{
		double one = damageTaken(new Vector3(0.9f, 0, 0));
		double rightAngle = damageTaken(new Vector3(0.9f, 0, 0), new Vector3(0, 0.9f, 0));
		double opposite = damageTaken(new Vector3(0.9f, 0, 0), new Vector3(-0.9f, 0, 0));
		// A fast unit's firepower 1 on toughness 100, both ways each contact frame: 0.2 a second.
		Assert.InRange(one, 0.17, 0.21);
		Assert.InRange(rightAngle, 1.9 * one, 2.1 * one);
		Assert.InRange(opposite, 1.9 * rightAngle, 2.1 * rightAngle);
	}

	static double hurt(MobileUnit unit)
	{
		double health = unit.getHealth();
		TestGame.command("run 1");
		double lost = health - unit.getHealth();
		unit.addHealth(1);
		return lost;
	}

	static void upgrade(MobileUnit unit)
	{
		for (int i = 0; i < PlayerUpgrades.MAX_UPGRADES; i++) {
			unit.getPlayer().getUpgrades().addProgress(99);
			unit.upgrade();
		}
	}

	[Fact]
	public void upgradesRaiseAStrongUnitsFirepowerAndADefendersToughness()
	{
		Battle.start("Level3");
		MobileUnit defender = Battle.unit<Defender>(Battle.me);
		MobileUnit strong = Battle.unit<AttackerStrong>(Battle.ai);
		defender.transform.position = new Vector3(0, 3, 0);
		strong.transform.position = new Vector3(0.9f, 3, 0);
		TestGame.command("run 0.1");
		double plain = hurt(defender);
		upgrade(strong);
		double stronger = hurt(defender);
		upgrade(defender);
		double tougher = hurt(defender);
		// Firepower 2.2 goes to 4.198 at level 3; toughness 350 to 575.
		Assert.InRange(stronger / plain, 1.85, 2.1);
		Assert.InRange(tougher / stronger, 0.55, 0.65);
	}

	[Fact]
	public void aRangedUnitFiresWithinItsRangeOnly()
	{
		Battle.start("Level2");
		AttackerRanged ranged = Battle.unit<AttackerRanged>(Battle.me);
		MobileUnit target = Battle.unit<AttackerStrong>(Battle.ai);
		ranged.transform.position = new Vector3(-2, 3, 0);
		target.transform.position = new Vector3(0.5f, 3, 0);
		TestGame.command("run 1");
		Assert.True(target.isVisible());
		Assert.False(ranged.isShooting());
		Assert.Equal(1, target.getHealth());

		target.transform.position = new Vector3(-0.3f, 3, 0);
		TestGame.command("run 1");
		Assert.True(ranged.isShooting());
		// 0.06 a second on toughness 100, less the target's own healing of 0.01.
		Assert.InRange(target.getHealth(), 0.94, 0.96);
		Assert.Equal(1, ranged.getHealth());
	}
}

/// <summary>
/// A level in play with the AI's controller off and both queues produced at once, every unit
/// parked off the map until a test places it.
/// </summary>
static class Battle
{
	public static Player me, ai;

	public static void start(string level, System.Action setUp = null)
	{
		TestGame.level(level);
		if (setUp != null)
			setUp();
		TestGame.play();
		me = GameObject.Find("Player").GetComponent<Player>();
		ai = GameObject.Find("AI").GetComponent<Player>();
		TestGame.find<AIPlayerController>().enabled = false;
		for (int i = 0; i < UnitQueue.QUEUE_SIZE; i++) {
			me.production.speedUpProgress();
			ai.production.speedUpProgress();
			Engine.frame();
		}
		int n = 0;
		foreach (MobileUnit unit in me.production.units.Concat(ai.production.units).OfType<MobileUnit>()) {
			unit.ClearDragTrail();
			unit.transform.position = new Vector3(30 + 3 * n++, 30, 0);
		}
	}

	/// <summary>The player's n-th live unit of type T in its queue.</summary>
	public static T unit<T>(Player player, int n = 0) where T : MobileUnit
	{
		return player.production.units.OfType<T>().Where(u => u.isAlive()).ElementAt(n);
	}

	/// <summary>Where a world point is on the screen, as the start's click command takes it.</summary>
	public static string screen(Vector3 world)
	{
		Vector3 point = Camera.main.WorldToScreenPoint(world);
		return (int)point.x + " " + (int)(Screen.height - point.y);
	}
}
