using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class ProductionTests
{
	ITestOutputHelper output;
	public ProductionTests(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void explore()
	{
		TestGame.level("Level1");
		TestGame.play();
		Production home = GameObject.Find("Player base").GetComponent<Production>();
		Player p = home.player;
		for (int t = 0; t < 120; t += 5) {
			TestGame.command("run 5");
			output.WriteLine(t + " progress " + home.getProgress() + " upg " + p.getUpgrades().getAvailableUpgrades() + " " + string.Join(",", home.units.Select(u => u.unitType() + (u.isAlive() ? "*" : "") + (u is VirtualUnit ? "v" + ((u as VirtualUnit).getPlayer() == null ? "0" : "p") : ""))));
		}
		TestGame.command("click 804 550");
		TestGame.command("click 724 550");
		output.WriteLine("after " + p.getUpgrades().getAvailableUpgrades() + " " + p.getUpgrades().getUpgradesForUnit(UnitType.AttackerStrong));
	}
}
