using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A base's queue produces its units in turn beside the base, faster with more
/// territory (Production, PolygonProductionBoost, ProductionGUI); a slot switches to another type
/// through the switch panel, faster with commanders (ProductionGUIController, Commander).
/// </summary>
public class ProductionTests
{
	static Production home()
	{
		return GameObject.Find("Player base").GetComponent<Production>();
	}

	internal static void clickIn(Rect r)
	{
		TestGame.command("click " + (int)(r.x + r.width / 2) + " " + (int)(r.y + r.height / 2));
	}

	internal static void clickSlot(int slot)
	{
		clickIn(Engine.drawn.Where(d => d.text == "unitButtonStyle").ElementAt(slot).rect);
	}

	// The switch panel draws each available type's icon 72 pixels wide over its button.
	static void switchTo(UnitType type)
	{
		clickIn(Engine.drawn.Last(d => d.kind == "texture" && d.text == type.ToString() && d.rect.width == 72).rect);
	}

	[Fact]
	public void theQueueProducesItsUnitsInTurnBesideTheBase()
	{
		TestGame.level("Level1");
		TestGame.play();
		TestGame.command("run 2");
		// Slot 0's bar shows its progress: 0.1 a second, times 1.5 for the held polygon.
		Assert.InRange(home().getProgress(), 0.3, 0.33);
		Assert.NotNull(TestGame.drawn("AttackerStrong"));
		Assert.Equal(UnitQueue.QUEUE_SIZE, Engine.drawn.Count(d => d.text == "unitButtonStyle"));

		TestGame.command("run 5");
		Unit first = home().units[0] as Unit;
		Assert.True(first is AttackerStrong && first.isAlive());
		Assert.Equal(home().player, first.getPlayer());
		Assert.InRange(Vector3.Distance(first.transform.position, home().transform.position), 1, 1.1);
		Assert.True(home().units[1] is VirtualUnit);

		// A changed type waits 1.5 points' pause, then slot 1 follows.
		TestGame.command("run 8");
		Assert.True(home().units[1] is AttackerFast && home().units[1].isAlive());
		Assert.True(home().units[2] is VirtualUnit);
	}

	[Fact]
	public void theSwitchPanelSwitchesASlotAtOnceInSetupAndAfterItsTimerInPlay()
	{
		TestGame.level("Level1");
		clickSlot(0);
		Assert.NotNull(TestGame.drawn("switchBoxTexture"));
		switchTo(UnitType.Upgrader);
		Assert.Null(TestGame.drawn("switchBoxTexture"));
		Assert.Equal(UnitType.Upgrader, home().units[0].unitType());

		TestGame.play();
		clickSlot(1);
		switchTo(UnitType.AttackerStrong);
		Assert.Equal(1, home().getSwitchPosition());
		Assert.NotNull(TestGame.drawn("timerTexture"));
		Assert.NotNull(TestGame.drawn("switchIconTexture"));
		// Without commanders the timer runs at 0.008 a second.
		double left = 1 - home().getSwitchProgress();
		TestGame.command("run " + (left / 0.008 - 1).ToString(System.Globalization.CultureInfo.InvariantCulture));
		Assert.Equal(UnitType.AttackerFast, home().units[1].unitType());
		TestGame.command("run 2");
		Assert.Equal(UnitType.AttackerStrong, home().units[1].unitType());
		Assert.Equal(-1, home().getSwitchPosition());
		Assert.Null(TestGame.drawn("timerTexture"));
	}

	[Fact]
	public void aCommanderSpeedsTheSwitchAndSpawnsTheNewUnitAtOnce()
	{
		// Level3's queue cycles through every type, so slot 4 holds a Commander.
		TestGame.level("Level3");
		TestGame.play();
		double before = home().getSwitchProgress();
		TestGame.command("run 2");
		Assert.InRange(home().getSwitchProgress() - before, 0.0159, 0.0161);
		for (int i = 0; i < 60 && !home().units[4].isAlive(); i++)
			TestGame.command("run 1");
		Assert.True(home().units[4] is Commander);

		clickSlot(9);
		switchTo(UnitType.AttackerStrong);
		before = home().getSwitchProgress();
		TestGame.command("run 0.5");
		// One commander adds 0.05 a second.
		Assert.InRange(home().getSwitchProgress() - before, 0.0289, 0.0291);
		for (int i = 0; i < 40 && home().getSwitchPosition() == 9; i++)
			TestGame.command("run 0.5");
		Unit switched = home().units[9] as Unit;
		Assert.True(switched is AttackerStrong && switched.isAlive());
		// Half health with one commander: 1 - 1 / (1 + 1).
		Assert.InRange(switched.getHealth(), 0.5, 0.52);
	}
}
