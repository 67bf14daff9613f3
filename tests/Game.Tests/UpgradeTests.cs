using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Upgraders earn upgrades; the upgrade button and then a unit button spend them on that
/// unit's type, whose stats and icon show the level (Upgrader, PlayerUpgrades, ProductionGUI,
/// Icons).
/// </summary>
public class UpgradeTests
{
	static PlayerUpgrades upgrades()
	{
		return GameObject.Find("Player").GetComponent<Player>().getUpgrades();
	}

	static Unit slot(int number)
	{
		return GameObject.Find("Player base").GetComponent<Production>().units[number] as Unit;
	}

	static bool upgradeButtonShown()
	{
		return TestGame.drawn("upgradeButtonStyle") != null;
	}

	[Fact]
	public void anEarnedUpgradeGoesToTheClickedUnitsType()
	{
		// Level1's queue holds three upgraders: slots 2, 5 and 8.
		TestGame.level("Level1");
		TestGame.play();
		GameSpeedTests.fastest();
		for (int i = 0; i < 60 && upgrades().getAvailableUpgrades() == 0; i++)
			TestGame.command("run 1");
		Assert.True(upgradeButtonShown());
		AttackerFast fast = slot(1) as AttackerFast;
		float speed = fast.getSpeed();

		TestGame.click("upgradeButtonStyle");
		Assert.NotNull(TestGame.drawn("upgradeButtonHighlight"));
		ProductionTests.clickSlot(1);
		Assert.Equal(0, upgrades().getAvailableUpgrades());
		Assert.False(upgradeButtonShown());
		Assert.Equal(1, fast.getUpgradeLevel());
		Assert.Equal(1, slot(4).getUpgradeLevel());
		// Fast units move 1.75 times the base speed, plus 0.333 a level.
		Assert.InRange(fast.getSpeed() / speed, 2.083f / 1.75f - 0.001f, 2.083f / 1.75f + 0.001f);
		// Each produced fast unit's button shows the level's icon.
		int produced = GameObject.Find("Player base").GetComponent<Production>().units.Count(u => u is AttackerFast);
		Assert.Equal(produced, Engine.drawn.Count(d => d.text == "upgradeicon1"));
		// The click spent the upgrade and selected nothing.
		Assert.Null(TestGame.drawn("switchBoxTexture"));
	}

	[Fact]
	public void waitingUpgradesAllGoToOneTypeUpToThree()
	{
		TestGame.level("Level1");
		// Four upgrades take longer than the AI's rush needs to win, so the AI stays idle here.
		TestGame.find<AIPlayerController>().enabled = false;
		TestGame.play();
		GameSpeedTests.fastest();
		for (int i = 0; i < 150 && upgrades().getAvailableUpgrades() < 4; i++)
			TestGame.command("run 1");
		Assert.Equal(4, upgrades().getAvailableUpgrades());

		TestGame.click("upgradeButtonStyle");
		ProductionTests.clickSlot(0);
		Assert.Equal(PlayerUpgrades.MAX_UPGRADES, slot(0).getUpgradeLevel());
		Assert.Equal(1, upgrades().getAvailableUpgrades());
		Assert.True(upgradeButtonShown());
		Assert.NotNull(TestGame.drawn("upgradeicon3"));
	}
}
