/*
 * Drives the game through the harness's text commands, as a player would: "screen" lists what was
 * drawn, "click x y" presses whatever lies at that pixel, and "objects" lists the scene's objects.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// The start's commands reach the game: what the menu draws is listed, and a typed click presses
/// its button.
/// </summary>
public class PlayTests
{
	[Fact]
	public void screenListsTheMenusButtons()
	{
		TestGame.menu();
		string screen = TestGame.command("screen");
		// Each screen entry reads kind, x,y, width x height, then label.
		Assert.Contains("button 288,180 384x60 New Game", screen);
		Assert.Contains("Instructions", screen);
		Assert.Contains("Credits", screen);
		Assert.DoesNotContain("Continue", screen);
	}

	[Fact]
	public void aClickOnInstructionsShowsThatScreenAndBackReturns()
	{
		TestGame.menu();
		// This pixel lies on the Instructions button.
		TestGame.command("click 480 300");
		string screen = TestGame.command("screen");
		Assert.Contains("instructionsTexture", screen);
		Assert.DoesNotContain("New Game", screen);
		// This pixel lies on the instructions screen's way back to the menu.
		TestGame.command("click 80 50");
		Assert.Contains("New Game", TestGame.command("screen"));
	}

	[Fact]
	public void objectsShowTheLevelsBasesInTheirPlayersColours()
	{
		TestGame.level("Level1");
		TestGame.play();
		string objects = TestGame.command("objects");
		// Each objects line reads name, world position, screen point, material, colour and shown
		// or hidden; the player's base is green and the AI's red.
		Assert.Contains("Player base (-8.2, -1.3, 0) at 101.54,461.54 material base colour 0,1,0 shown", objects);
		Assert.Contains("AI base (8.2, 6.3, 0) at 858.46,110.77 material base colour 1,0,0 shown", objects);
	}
}
