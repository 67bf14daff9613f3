using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class LevelTests
{
	ITestOutputHelper output;
	public LevelTests(ITestOutputHelper output) { this.output = output; }

	static void win()
	{
		Player local = GameObject.Find("Player").GetComponent<Player>();
		for (int t = 0; t < 60; t++) {
			TestGame.command("run 1");
			Unit attacker = UnityEngine.Object.FindObjectsOfType<AttackerUnit>().FirstOrDefault(u => u.getPlayer() == local);
			if (attacker != null) {
				attacker.transform.position = GameObject.Find("AI base").transform.position;
				break;
			}
		}
		for (int t = 0; t < 30 && Application.loadedLevelName != "MenuScene"; t++)
			TestGame.command("run 1");
		TestGame.command("run 0.1");
	}

	[Fact]
	public void explore()
	{
		var err = new StringWriter(); var old = Console.Error; Console.SetError(err);
		try {
		TestGame.menu();
		TestGame.click("New Game");
		TestGame.command("run 0.1");
		TestGame.play();
		TestGame.command("run 2");
		GameObject.Find("Guard").GetComponent<MobileUnit>().damage(2);
		TestGame.command("run 1");
		TestGame.command("click 871 569");
		TestGame.command("click 420 345");
		TestGame.command("run 0.1");
		output.WriteLine("--- restarted " + Application.loadedLevelName);
		TestGame.play();
		win();
		output.WriteLine("--- after win " + Application.loadedLevelName);
		output.WriteLine(TestGame.command("screen"));
		} finally { Console.SetError(old); output.WriteLine("ERR:\n" + err); }
	}
}
