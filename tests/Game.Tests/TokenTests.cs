using System;
using System.IO;
using Monetization;
using UnityEngine;
using Xunit;

/// <summary>
/// The extra campaign's levels are bought with tokens, one level or the whole campaign, and the
/// token shop's packs go to the billing stand-in, which answers unpaid.
/// </summary>
public class TokenTests
{
	// The bonus campaign: Bonus1 costs 5 tokens, Bonus2 10.
	static Campaign bonusTab()
	{
		TestGame.menu();
		// A won first level, as a saved game has it, shows the Levels button.
		PlayerPrefs.SetInt("HasPlayed", 1);
		PlayerPrefs.SetInt("savedLevel", 1);
		Engine.frame();
		TestGame.click("Levels");
		TestGame.click("Bonus");
		return GameObject.Find("Bonus").GetComponent<Campaign>();
	}

	static bool unlocked(string level)
	{
		return LevelUnlock.isLevelUnlocked(GameObject.Find(level).GetComponent<Level>());
	}

	[Fact]
	public void aLockedLevelShowsItsCostAndStaysLockedWithoutEnoughTokens()
	{
		bonusTab();
		CreditTokens.addTokens(4);
		string screen = TestGame.command("screen");
		Assert.Contains("levelLockedImage", screen);
		Assert.NotNull(TestGame.drawn("5"));
		Assert.NotNull(TestGame.drawn("10"));
		// The unlock-all button's cost.
		Assert.NotNull(TestGame.drawn("15"));

		TestGame.click("Bonus1 icon");
		Assert.NotNull(TestGame.drawn("Unlock 'Bonus1' ?"));
		TestGame.click("yesButton");

		Assert.Null(TestGame.drawn("yesButton"));
		Assert.False(unlocked("Bonus1"));
		Assert.Equal(4, CreditTokens.getTokens());
		Assert.Equal("", PlayerPrefs.GetString("levels"));
	}

	[Fact]
	public void confirmingWithEnoughTokensUnlocksTheLevelAndTakesItsCost()
	{
		bonusTab();
		CreditTokens.addTokens(8);
		TestGame.click("Bonus1 icon");
		TestGame.click("yesButton");

		// Read through the checksum, which now also counts the unlocked level.
		Assert.Equal(3, CreditTokens.getTokens());
		Assert.True(unlocked("Bonus1"));
		Assert.False(unlocked("Bonus2"));
		// The token panel shows the new balance.
		Assert.NotNull(TestGame.drawn("3"));
	}

	[Fact]
	public void unlockingTheWholeCampaignTakesItsTotalOnce()
	{
		Campaign bonus = bonusTab();
		CreditTokens.addTokens(16);
		// The unlock-all button: a quarter of the screen wide, left of the centre, at the bottom.
		TestGame.command("click 360 574");
		Assert.NotNull(TestGame.drawn("Unlock 'Bonus' ?"));
		TestGame.click("yesButton");

		Assert.Equal(1, CreditTokens.getTokens());
		Assert.True(bonus.allUnlocked());
		Assert.Equal(0, bonus.totalTokenCost());
		Assert.DoesNotContain("levelLockedImage", TestGame.command("screen"));
	}

	[Fact]
	public void aPackChosenInTheShopAddsNothingAndReportsBillingNotSupported()
	{
		TestGame.menu();
		TextWriter console = Console.Error;
		StringWriter errors = new StringWriter();
		Console.SetError(errors);
		try {
			// The token panel, top left, opens the shop.
			TestGame.command("click 96 30");
			Assert.NotNull(TestGame.drawn("textImage"));
			// The first of the four packs.
			TestGame.command("click 480 210");
		} finally {
			Console.SetError(console);
		}
		Assert.Contains("Billing not supported", errors.ToString());
		Assert.Equal(0, CreditTokens.getTokens());
	}
}
