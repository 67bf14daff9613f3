using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The bottom panel's game speed slider, its pause button with the panel's Continue and
/// Quit, and its replay button with Restart (GameTime, ProductionGUI, ReplayPanel).
/// </summary>
public class GameSpeedTests
{
	// Drags the slider's knob past its right end: the top speed.
	internal static void fastest()
	{
		Rect r = TestGame.drawn("sliderStyle").rect;
		TestGame.command("drag " + (int)(r.x + r.width / 2) + " " + (int)(r.y + r.height / 2) + " " + (int)(r.x + r.width + 30) + " " + (int)(r.y + r.height / 2));
	}

	static Production home()
	{
		return GameObject.Find("Player base").GetComponent<Production>();
	}

	[Fact]
	public void theSliderSpeedsProductionAndPauseHoldsItUntilContinue()
	{
		TestGame.level("Level1");
		TestGame.play();
		fastest();
		Assert.Equal(2, GameTime.getSpeed());
		double before = home().getProgress();
		TestGame.command("run 1");
		// 0.1 points a second, times 1.5 for the held polygon, times the speed of 2.
		Assert.InRange(home().getProgress() - before, 0.29, 0.31);

		TestGame.click("pauseButtonStyle");
		Assert.NotNull(TestGame.drawn("Paused"));
		before = home().getProgress();
		TestGame.command("run 2");
		Assert.Equal(before, home().getProgress());

		TestGame.click("continueButtonStyle");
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
		TestGame.click("replayButtonStyle");
		Assert.NotNull(TestGame.drawn("Restart level?"));
		Assert.True(GameTime.isPaused());

		// The dialog's Restart button shares the replay button's style and is drawn before it.
		ProductionTests.clickIn(Engine.drawn.First(d => d.text == "replayButtonStyle").rect);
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
		TestGame.click("pauseButtonStyle");
		Assert.NotNull(TestGame.drawn("Quit"));
		TestGame.click("menuButtonStyle");
		TestGame.command("run 0.1");
		Assert.Equal("MenuScene", Application.loadedLevelName);
		Assert.NotNull(TestGame.drawn("New Game"));

		// The menu runs: the Bonus tab's explanation box slides in, rests and leaves.
		PlayerPrefs.SetInt("HasPlayed", 1);
		PlayerPrefs.SetInt("savedLevel", 1);
		TestGame.command("run 0.1");
		TestGame.click("Levels");
		TestGame.click("Bonus");
		TestGame.command("run 2");
		Assert.Equal(0, TestGame.drawn("explanationBoxTexture").rect.y);
		TestGame.command("run 8");
		Assert.Null(TestGame.drawn("explanationBoxTexture"));
	}
}
