using UnityEngine;
using Xunit;

/// <summary>
/// The credits screen and the modern menu: Start begins its level, Instructions and Credits open
/// their screens, and each screen returns to the menu that opened it.
/// </summary>
public class MenuScreenTests
{
	[Fact]
	public void creditsCoverTheMenuUntilAnyClick()
	{
		TestGame.menu();
		TestGame.click("Credits");
		Assert.NotNull(TestGame.drawn("creditsTexture"));
		Assert.Null(TestGame.drawn("New Game"));
		TestGame.command("run 1");
		Assert.NotNull(TestGame.drawn("creditsTexture"));

		TestGame.command("click 700 400 right");
		Assert.Null(TestGame.drawn("creditsTexture"));
		Assert.NotNull(TestGame.drawn("New Game"));
	}

	[Fact]
	public void theModernMenusScreensReturnToItAndStartBeginsItsLevel()
	{
		TestGame.menu(true);
		TestGame.click("Instructions");
		Assert.NotNull(TestGame.drawn("instructionsTexture"));
		Assert.Null(TestGame.drawn("Start"));
		TestGame.click("Back");
		TestGame.click("Credits");
		Assert.NotNull(TestGame.drawn("creditsTexture"));
		TestGame.command("click 800 500");
		Assert.Null(TestGame.drawn("creditsTexture"));

		TestGame.click("Start");
		TestGame.command("run 3");
		Assert.Equal("ModernLevel", Application.loadedLevelName);
		Assert.NotNull(TestGame.find<BottomBarGUI>());
		Assert.NotNull(TestGame.drawn("startButtonStyle"));
	}
}
