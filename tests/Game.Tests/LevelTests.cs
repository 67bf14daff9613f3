using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class LevelTests
{
	ITestOutputHelper output;
	public LevelTests(ITestOutputHelper output) { this.output = output; }

	[Fact]
	public void explore()
	{
		TestGame.menu();
		TestGame.click("New Game");
		TestGame.command("run 0.1");
		output.WriteLine(Application.loadedLevelName);
		TestGame.play();
		Player local = GameObject.Find("Player").GetComponent<Player>();
		for (int t = 0; t < 60; t++) {
			TestGame.command("run 1");
			Unit attacker = UnityEngine.Object.FindObjectsOfType<AttackerUnit>().FirstOrDefault(u => u.getPlayer() == local);
			if (attacker != null) {
				output.WriteLine("attacker at " + t + " " + attacker.name);
				attacker.transform.position = GameObject.Find("AI base").transform.position;
				break;
			}
		}
		for (int t = 0; t < 30 && Application.loadedLevelName != "MenuScene"; t++)
			TestGame.command("run 1");
		output.WriteLine(Application.loadedLevelName);
		TestGame.command("run 0.1");
		output.WriteLine(TestGame.command("screen"));
		output.WriteLine("saved " + PlayerPrefs.GetInt("savedLevel"));
	}
}
