using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Games begin from the menu's buttons through campaigns and levels, with the level's settings in
/// force, and a win moves the campaign on.
/// </summary>
public class LevelTests
{
	// The queue of the local player's base, as the level filled it.
	static UnitType[] playerQueue()
	{
		return GameObject.Find("Player base").GetComponent<Production>().getUnitTypes();
	}

	// The level's unit types cycled through a queue of ten.
	static UnitType[] cycled(Level level)
	{
		return Enumerable.Range(0, UnitQueue.QUEUE_SIZE).Select(i => level.availableUnits[i % level.availableUnits.Length]).ToArray();
	}

	static Level menuLevel(string name)
	{
		return GameObject.Find(name).GetComponent<Level>();
	}

	static void runUntil(string scene)
	{
		for (int i = 0; i < 60 && Application.loadedLevelName != scene; i++)
			TestGame.command("run 1");
		TestGame.command("run 0.1");
	}

	// Plays until the local base has produced an attacker, takes it onto the enemy base and waits
	// for the capture to end the match.
	static void win()
	{
		TestGame.play();
		Player local = GameObject.Find("Player").GetComponent<Player>();
		Unit attacker = null;
		for (int i = 0; i < 60 && attacker == null; i++) {
			TestGame.command("run 1");
			attacker = Object.FindObjectsOfType<AttackerUnit>().FirstOrDefault(u => u.getPlayer() == local);
		}
		attacker.transform.position = GameObject.Find("AI base").transform.position;
		runUntil("MenuScene");
	}

	// The bottom panel's replay button, then the pause panel's Restart (drawn in the same style).
	static void restart()
	{
		TestGame.click("replayButtonStyle");
		TestGame.command("click 420 345");
	}

	[Fact]
	public void newGameBeginsTheDefaultCampaignsFirstLevelWithItsSettings()
	{
		TestGame.menu();
		Level first = menuLevel("Level1");
		UnitType[] expected = cycled(first);
		TestGame.click("New Game");
		runUntil("Level1");
		Assert.Equal(expected, playerQueue());
		// The AI may already have switched its queue, but only to the level's types.
		Assert.All(GameObject.Find("AI base").GetComponent<Production>().getUnitTypes(), t => Assert.Contains(t, first.availableUnits));
		Assert.True(Campaign.isPlayingCampaign);

		TestGame.play();
		TestGame.command("run 1");
		Blackboard blackboard = TestGame.find<AIDebug>().blackboard;
		Assert.Equal(AI.Plan.Rush, blackboard.read(Blackboard.Field.CurrentPlan));
	}

	[Fact]
	public void aWinReturnsToTheMenuWhereContinueBeginsTheSecondLevel()
	{
		TestGame.menu();
		TestGame.click("New Game");
		runUntil("Level1");
		win();
		Assert.NotNull(TestGame.drawn("wonTexture"));
		TestGame.click("menuButtonStyle");
		string menu = TestGame.command("screen");
		Assert.DoesNotContain("New Game", menu);
		Assert.Contains("Continue", menu);

		TestGame.click("Levels");
		// An open level draws its picture under its button; a locked one only the button.
		Assert.Equal(2, Engine.drawn.Count(d => d.kind == "label" && d.text == ""));
		Assert.Equal(3, Engine.drawn.Count(d => d.kind == "button" && d.rect.y == 150));
		TestGame.click("backBtnImg");

		UnitType[] expected = cycled(menuLevel("Level2"));
		TestGame.click("Continue");
		runUntil("Level2");
		Assert.Equal(expected, playerQueue());
	}

	[Fact]
	public void continueAfterTheDefaultCampaignsLastLevelShowsTheEndOfTutorial()
	{
		TestGame.level("Level3");
		win();
		TestGame.click("continueButtonStyle");
		Assert.NotNull(TestGame.drawn("endoftutorialTexture"));
		TestGame.command("run 1");
		Assert.Equal("MenuScene", Application.loadedLevelName);
	}

	[Fact]
	public void quickGameBeginsOneOfItsLevelsAndIsNoCampaign()
	{
		TestGame.menu();
		PlayerPrefs.SetInt("HasPlayed", 1);
		PlayerPrefs.SetInt("savedLevel", 3);
		Campaign.isPlayingCampaign = true;
		Engine.frame();
		Level[] levels = TestGame.find<RandomLevels>().levels;
		TestGame.click("Quick Game");
		TestGame.command("run 0.1");
		Level level = levels.First(l => l.sceneName == Application.loadedLevelName);
		Assert.False(Campaign.isPlayingCampaign);
		Assert.Equal(cycled(level), playerQueue());
	}

	[Fact]
	public void aRestartedGameCountsOnlyItsOwnLosses()
	{
		TestGame.level("Level1");
		TestGame.play();
		TestGame.command("run 1");
		GameObject.Find("Guard").GetComponent<MobileUnit>().damage(1000);
		restart();
		TestGame.command("run 0.1");
		win();
		Assert.NotNull(TestGame.drawn("Units Lost: 0"));
	}

	[Fact]
	public void winningAnEarlierLevelAgainKeepsTheProgress()
	{
		TestGame.level("Level1");
		PlayerPrefs.SetInt("savedLevel", 2);
		win();
		Assert.Equal(2, PlayerPrefs.GetInt("savedLevel"));
	}

	[Fact]
	public void continueOpensTheUnlockPopupOfAnExtraCampaignsLockedNextLevel()
	{
		TestGame.level("Bonus1");
		win();
		Assert.Equal(0, PlayerPrefs.GetInt("savedLevel"));
		TestGame.click("continueButtonStyle");
		TestGame.command("run 1");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.NotNull(TestGame.drawn("Unlock 'Bonus2' ?"));

		Monetization.CreditTokens.addTokens(10);
		TestGame.click("yesButton");
		TestGame.click("Continue");
		runUntil("Bonus2");
		Assert.Equal("Bonus2", Application.loadedLevelName);
	}
}
