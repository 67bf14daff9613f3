using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// A health bar over every visible unit of a base's queue, as wide as its health
/// (HealthBarGUI), and the modern level's bars that change texture with health instead
/// (HealthBarGUIModern).
/// </summary>
public class HealthBarTests
{
	static MobileUnit firstUnit(string baseName)
	{
		TestGame.command("run 0.5");
		return GameObject.Find(baseName).GetComponent<Production>().units[0] as MobileUnit;
	}

	static GUI.Drawn[] bars(string texture)
	{
		return Engine.drawn.Where(d => d.kind == "texture" && d.text == texture).ToArray();
	}

	[Fact]
	public void visibleUnitsShowABarAsWideAsTheirHealth()
	{
		TestGame.level("Level1");
		TestGame.play();
		TestGame.command("run 9");
		MobileUnit unit = firstUnit("Player base");
		MobileUnit enemy = firstUnit("AI base");
		Assert.True(unit.isAlive() && enemy.isAlive());
		Assert.False(enemy.isVisible());

		// One bar, the own unit's: 40 thousandths of 960 pixels at full health, centred below it.
		GUI.Drawn bar = bars("healthBarGraphics").Single();
		Vector3 screen = Camera.main.WorldToScreenPoint(unit.transform.position);
		Assert.Equal(38, bar.rect.width);
		Assert.InRange(bar.rect.x + bar.rect.width / 2, screen.x - 1, screen.x + 1);

		unit.damage(0.5);
		TestGame.command("run 0.1");
		Assert.Equal(19, bars("healthBarGraphics").Single().rect.width);
	}

	[Fact]
	public void modernBarsTakeTheTextureOfTheirHealthBand()
	{
		TestGame.level("Modern");
		TestGame.play();
		TestGame.command("run 7");
		MobileUnit unit = firstUnit("Player base");
		Assert.Equal(38, bars("health4Texture").Single().rect.width);

		// Bands: below 0.1, below 0.4, below 0.9, and the rest; the bar keeps its width.
		string[] expected = { "health3Texture", "health2Texture", "health1Texture" };
		double[] damage = { 0.2, 0.5, 0.25 };
		for (int i = 0; i < 3; i++) {
			unit.damage(damage[i]);
			TestGame.command("run 0.1");
			Assert.Equal(38, bars(expected[i]).Single().rect.width);
		}
	}
}
