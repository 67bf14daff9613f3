using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The credits screen and the modern menu: Start begins its level through the loading screen,
/// Instructions and Credits open their screens, and each screen returns to the menu that opened it.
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

		// The loading screen draws in a GUI pass of its own, and no error is raised while loading.
		TextWriter console = Console.Error;
		StringWriter errors = new StringWriter();
		Console.SetError(errors);
		try {
			TestGame.click("Start");
			TestGame.command("run 3");
		} finally {
			Console.SetError(console);
		}
		Assert.Equal("", errors.ToString());
		Assert.Equal("ModernLevel", Application.loadedLevelName);
		Assert.NotNull(TestGame.find<BottomBarGUI>());
		Assert.NotNull(TestGame.drawn("startButtonStyle"));
	}
}
