/*
 * Checks tutorial hints by driving Level1 through TestGame's commands and reading what the GUI
 * drew last frame. The second test builds its hint inactive inside Battle.start's set-up callback,
 * so its fields are set before it activates.
 */
using UnityEngine;
using Game;
using Xunit;

/// <summary>
/// Tutorial hints: each shows once its event fires, after its delay, for its duration.
/// </summary>
public class TutorialTests
{
	const string levelHint = "Capture the red base to win";

	[Fact]
	public void theLevelsHintShowsFromTheStartForItsDuration()
	{
		TestGame.level("Level1");
		TestGame.command("run 1");
		// Still in set-up, so the hint is not drawn yet, even after a second.
		Assert.Null(TestGame.drawn(levelHint));
		TestGame.play();
		GUI.Drawn hint = TestGame.drawn(levelHint);
		Assert.Equal("label", hint.kind);
		Assert.Equal(new Rect(300, 100, 640, 30), hint.rect);
		// The asserts place the hint's end between 4.5 and 5.5 seconds after play starts.
		TestGame.command("run 4.5");
		Assert.NotNull(TestGame.drawn(levelHint));
		TestGame.command("run 1");
		Assert.Null(TestGame.drawn(levelHint));
	}

	[Fact]
	public void anEnemySpottedHintWaitsForTheFirstSightingAndItsDelay()
	{
		// A second hint, set up before it wakes as the scene's inspector would have it.
		Battle.start("Level1", () => {
			GameObject go = new GameObject("Spotted");
			go.SetActive(false);
			Tutorial spotted = go.AddComponent<Tutorial>();
			spotted.text = "Enemy spotted";
			spotted.trigger = Events.EnemySpotted;
			spotted.delaySeconds = 1;
			spotted.durationSeconds = 2;
			spotted.style = new GUIStyle();
			go.SetActive(true);
		});
		MobileUnit mine = Battle.unit<AttackerStrong>(Battle.me);
		mine.transform.position = new Vector3(-2, 3, 0);
		// With no enemy near, two seconds pass without the hint showing.
		TestGame.command("run 2");
		Assert.Null(TestGame.drawn("Enemy spotted"));

		// Moving the AI's unit two units from mine makes the sighting; with the one-second delay
		// the hint is absent at 0.5 seconds but shown by 1.5.
		Battle.unit<AttackerStrong>(Battle.ai).transform.position = new Vector3(0, 3, 0);
		TestGame.command("run 0.5");
		Assert.Null(TestGame.drawn("Enemy spotted"));
		TestGame.command("run 1");
		Assert.NotNull(TestGame.drawn("Enemy spotted"));
		TestGame.command("run 2");
		Assert.Null(TestGame.drawn("Enemy spotted"));
	}
}
