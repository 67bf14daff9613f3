using UnityEngine;
using Xunit;

/// <summary>
/// Job 21: the bottom panel's game speed slider, its pause button with the panel's Continue and
/// Quit, and its replay button with Restart (GameTime, ProductionGUI, ReplayPanel).
/// </summary>
public class GameSpeedTests
{
	// Level1's bottom panel on the 960x600 screen: the slider spans x 844..956 at y 514..538;
	// the replay and pause buttons sit below it; the dialog's first button is on the left,
	// Continue on the right.
	const string replayButton = "click 871 569", pauseButton = "click 929 569";
	const string dialogFirstButton = "click 420 345", dialogContinue = "click 540 345";

	static Production home()
	{
		return GameObject.Find("Player base").GetComponent<Production>();
	}

	[Fact]
	public void theSliderSpeedsProductionAndPauseHoldsItUntilContinue()
	{
		TestGame.level("Level1");
		TestGame.play();
		TestGame.command("drag 900 526 990 526");
		Assert.Equal(2, GameTime.getSpeed());
		double before = home().getProgress();
		TestGame.command("run 1");
		// 0.1 points a second, times 1.5 for the held polygon, times the speed of 2.
		Assert.InRange(home().getProgress() - before, 0.29, 0.31);

		TestGame.command(pauseButton);
		Assert.NotNull(TestGame.drawn("Paused"));
		before = home().getProgress();
		TestGame.command("run 2");
		Assert.Equal(before, home().getProgress());

		TestGame.command(dialogContinue);
		Assert.Null(TestGame.drawn("Paused"));
		TestGame.command("run 1");
		Assert.True(home().getProgress() > before);
	}

	[Fact]
	public void restartLoadsTheLevelAgainBehindItsStartButton()
	{
		TestGame.level("Level1");
		TestGame.play();
		TestGame.command("run 3");
		TestGame.command(replayButton);
		Assert.NotNull(TestGame.drawn("Restart level?"));
		Assert.True(GameTime.isPaused());

		TestGame.command(dialogFirstButton);
		TestGame.command("run 0.1");
		Assert.Equal("Level1", Application.loadedLevelName);
		Assert.True(GameSetupMode.isInSetupMode());
		Assert.Equal(0, home().getProgress());
		TestGame.play();
		TestGame.command("run 1");
		Assert.True(home().getProgress() > 0);
	}

	[Fact]
	public void quitInThePauseDialogReturnsToTheMenu()
	{
		TestGame.level("Level1");
		TestGame.play();
		TestGame.command(pauseButton);
		Assert.NotNull(TestGame.drawn("Quit"));
		TestGame.command(dialogFirstButton);
		TestGame.command("run 0.1");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.NotNull(TestGame.drawn("New Game"));
	}
}
