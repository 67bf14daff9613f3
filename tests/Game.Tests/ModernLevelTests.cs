using UnityEngine;
using Xunit;

/// <summary>
/// The modern level, reached from the modern menu's Start: its bases produce, the AI steers
/// its units but leaves its queue as the level set it (AIPlayerControllerModern), and the bottom
/// bar pauses and quits to the modern menu (BottomBarGUI).
/// </summary>
public class ModernLevelTests
{
	[Fact]
	public void theModernLevelPlaysAgainstTheAIAndQuitsToItsMenu()
	{
		TestGame.level("Modern");
		Assert.NotNull(TestGame.find<AIPlayerControllerModern>());
		TestGame.play();
		Production away = GameObject.Find("AI base").GetComponent<Production>();
		UnitType[] queue = away.getUnitTypes();
		TestGame.command("run 30");
		Assert.Equal(queue, away.getUnitTypes());
		Unit first = away.units[0] as Unit;
		Assert.True(first.isAlive());
		Assert.True(Vector3.Distance(first.transform.position, away.transform.position) > 3);

		TestGame.click("pauseButtonStyle");
		Assert.True(GameTime.isPaused());
		Assert.NotNull(TestGame.drawn("Paused"));
		TestGame.click("menuButtonStyle");
		TestGame.command("run 0.1");
		Assert.Equal("ModernMenuScene", Application.loadedLevelName);
		Assert.NotNull(TestGame.drawn("Start"));
	}
}
