using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The AI opponent and its debug overlay, through the start's level scenes.
/// </summary>
public class AITests
{
	static Blackboard blackboard()
	{
		return TestGame.find<AIDebug>().blackboard;
	}

	static Player player(string name)
	{
		return GameObject.Find(name).GetComponent<Player>();
	}

	static Dictionary<Unit, AI.Goal> goals()
	{
		return blackboard().read(Blackboard.Field.Goals) as Dictionary<Unit, AI.Goal>;
	}

	static List<MobileUnit> mobileUnits(Player player)
	{
		return player.production.units.OfType<MobileUnit>().Where(u => u.isAlive()).ToList();
	}

	static int polygonsOf(Player player)
	{
		return (blackboard().read(Blackboard.Field.Polygons) as Map.Polygon[]).Count(p => p.getControllingPlayer() == player);
	}

	[Fact]
	public void aiPlansSwitchesItsQueueAndSendsItsUnitsToPolygons()
	{
		// Bonus1 offers Rush and Territory; both want four fast attackers, its queue starts with three.
		Level level = TestGame.level("Bonus1");
		TestGame.command("run 1");
		TestGame.play();
		TestGame.command("run 1");
		Player ai = player("AI");
		Assert.Contains((AI.Plan)blackboard().read(Blackboard.Field.CurrentPlan), level.strategies);
		Assert.Equal(4, ai.production.units.Count(u => u.unitType() == UnitType.AttackerFast));

		TestGame.command("run 40");
		List<MobileUnit> units = mobileUnits(ai);
		Assert.NotEmpty(units);
		Assert.All(units, u => Assert.True(goals().ContainsKey(u)));
		Assert.True(polygonsOf(ai) > 0);
	}

	[Fact]
	public void enemyInSightIsVisibleThenKnownByTypeThenForgotten()
	{
		TestGame.level("Level1");
		TestGame.play();
		TestGame.command("run 25");
		// Paused, nothing moves, while the sight is checked.
		GameTime.pause(true);
		MobileUnit watcher = mobileUnits(player("AI"))[0];
		MobileUnit enemy = mobileUnits(player("Player"))[0];
		enemy.transform.position = watcher.transform.position + new Vector3(2, 0, 0);
		TestGame.command("run 0.5");
		EnemyUnit seen = (blackboard().read(Blackboard.Field.EnemyUnits) as EnemyUnit[]).Single(e => e.getUnitInstance() == enemy);
		Assert.True(seen.visible());
		Assert.False(seen.isTypeKnown);
		Assert.Equal(enemy.transform.position, seen.getPosition());

		enemy.transform.position = watcher.transform.position + new Vector3(0.9f, 0, 0);
		TestGame.command("run 0.5");
		seen = (blackboard().read(Blackboard.Field.EnemyUnits) as EnemyUnit[]).Single(e => e.getUnitInstance() == enemy);
		Assert.True(seen.isTypeKnown);
		Assert.Equal(enemy.unitType(), seen.type);
		Assert.Equal(enemy.unitType(), blackboard().read(Blackboard.Field.OpponentUnitFocus));

		// Out of sight it stays visible at its last position until it is forgotten.
		Vector3 lastSeen = seen.getPosition();
		enemy.transform.position = new Vector3(-8, 1, 0);
		GameTime.pause(false);
		TestGame.command("run 2");
		Assert.True(seen.visible());
		TestGame.command("run " + AIandUnitManager.TimeToRememberEnemyUnit);
		Assert.False(seen.visible());
		Assert.Equal(lastSeen, seen.getPosition());
	}

	[Fact]
	public void rushLevelSendsFastAttackersAtTheLocalBase()
	{
		TestGame.level("Level1");
		TestGame.find<CheatMode>().debugging = true;
		TestGame.play();
		Player ai = player("AI");
		Vector3 localBase = player("Player").getBaseNode().transform.position;
		bool rushed = false;
		// The local player stays idle for up to three minutes.
		for (int i = 0; i < 36 && !rushed; i++) {
			TestGame.command("run 5");
			rushed = mobileUnits(ai).Any(u => u is AttackerFast && goals()[u] == AI.Goal.StealthAssault
				&& (u.transform.position - localBase).magnitude < 3);
		}
		Assert.True(rushed);
		Assert.True(polygonsOf(ai) > 1);
		Assert.NotNull(TestGame.drawn("AI plan: Rush"));
		Assert.NotNull(TestGame.drawn("R:StealthAssault"));
	}

	[Fact]
	public void teamStrategyRunsOnlyForItsPlan()
	{
		// Territory has no team strategy: no unit gets a priority goal.
		TestGame.level("Level2");
		TestGame.play();
		TestGame.command("run 40");
		Assert.NotEmpty(mobileUnits(player("AI")));
		Dictionary<Unit, bool> priorities = blackboard().read(Blackboard.Field.GoalPriority) as Dictionary<Unit, bool>;
		Assert.DoesNotContain(true, priorities.Values);

		// Deception deceives until its first attack, giving every unit a priority goal.
		TestGame.level("Level3");
		TestGame.play();
		TestGame.command("run 40");
		priorities = blackboard().read(Blackboard.Field.GoalPriority) as Dictionary<Unit, bool>;
		Assert.All(mobileUnits(player("AI")), u => Assert.True(priorities[u]));
	}

	[Fact]
	public void aPolygonHeldForACapturerThatDiedGoesToTheNext()
	{
		// Every polygon but the one below the AI's base is the AI's, so the first capturer holds the
		// only target; it is killed, and another is sent there.
		TestGame.level("Modern");
		TestGame.play();
		Player ai = player("AI");
		Map.Polygon[] polygons = blackboard().read(Blackboard.Field.Polygons) as Map.Polygon[];
		Map.Polygon target = polygons.Single(p => p.id == 3);
		MobileUnit capturer = null, next = null;
		for (int i = 0; i < 60 && next == null; i++) {
			foreach (Map.Polygon p in polygons)
				if (p != target && p.getControllingPlayer() != ai)
					p.setControllingPlayer(ai);
			TestGame.command("run 1");
			List<MobileUnit> units = mobileUnits(ai);
			MobileUnit sent = units.FirstOrDefault(u => u != capturer && u.movePath.Count > 0
				&& ((Vector2)(u.movePath.Last().transform.position - target.transform.position)).magnitude < 0.01f);
			if (capturer != null)
				next = sent;
			else if (sent != null && units.Count > 1) {
				capturer = sent;
				capturer.damage(100);
			}
		}
		Assert.NotNull(next);
	}

	// Takes one of the player's produced units onto the other base and plays until the menu.
	static void captureTheBaseOf(string loser, string winner)
	{
		TestGame.play();
		Player player = AITests.player(winner);
		MobileUnit unit = null;
		for (int i = 0; i < 60 && unit == null; i++) {
			TestGame.command("run 1");
			unit = mobileUnits(player).FirstOrDefault(u => u is AttackerUnit);
		}
		// The winner's unit takes no damage and is held on the base, and the loser's units are kept
		// away from it, until the capture ends the match.
		TestGame.find<CheatMode>().cheatingPlayer = player;
		Player defender = AITests.player(loser);
		Vector3 target = defender.production.transform.position;
		for (int i = 0; i < 60 && Application.loadedLevelName != "MenuScene"; i++) {
			unit.transform.position = target;
			if (!defender.isDefeated())
				foreach (MobileUnit own in mobileUnits(defender))
					own.transform.position = new Vector3(30, 0, 0);
			TestGame.command("run 1");
		}
	}

	[Fact]
	public void theAIsAdvantageRisesAfterAWinAndFallsAfterALoss()
	{
		TestGame.level("Level2");
		float start = AdvantageForAIPlayer.getProductionAdvantage();
		captureTheBaseOf("AI", "Player");
		Assert.Equal(start + 0.04f, AdvantageForAIPlayer.getProductionAdvantage(), 4);

		TestGame.click("continueButtonStyle");
		for (int i = 0; i < 100 && Application.loadedLevelName != "Level3"; i++)
			Engine.frame();
		captureTheBaseOf("Player", "AI");
		Assert.Equal(start - 0.04f, AdvantageForAIPlayer.getProductionAdvantage(), 4);
	}
}
