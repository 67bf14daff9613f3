using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Play;

/// <summary>
/// Drives the game as the start (examples/Play) does: its scenes, its commands, the game's own
/// buttons. Shared by every test class.
/// </summary>
static class TestGame
{
	/// <summary>
	/// Starts afresh at the menu (or the modern menu) and runs its first frame. The game's static
	/// list of event listeners outlives the engine's reset, so it is emptied here, as a new run has none.
	/// </summary>
	public static void menu(bool modern = false)
	{
		typeof(Game.EventDispatcher).GetField("observers", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Scenes.start(modern);
		Engine.frame();
	}

	/// <summary>Runs one of the start's commands ("click 480 200", "run 5", ...); returns what it printed.</summary>
	public static string command(string line)
	{
		return Play.Program.command(line);
	}

	/// <summary>
	/// Starts afresh at the menu and begins the named level ("Level1".."Level3", "Bonus1", "Bonus2")
	/// through the campaign that holds it, or "Modern" through the modern menu's Start button;
	/// returns once its scene has loaded, still in set-up behind the start button.
	/// </summary>
	public static Level level(string name)
	{
		Level level;
		if (name == "Modern") {
			menu(true);
			level = find<MainMenuModern>().level;
			click("Start");
		} else {
			menu();
			level = GameObject.Find(name).GetComponent<Level>();
			Campaign campaign = UnityEngine.Object.FindObjectsOfType<Campaign>().First(c => Array.IndexOf(c.levels, level) >= 0);
			if (!campaign.isDefault) {
				// Unlocked as a player does: the level's tokens, then Yes in its unlock popup.
				Monetization.CreditTokens.addTokens(level.tokenCost);
				Monetization.LevelUnlock.unlockLevel(level);
				Engine.frame();
				click("yesButton");
			}
			campaign.beginGame(Array.IndexOf(campaign.levels, level));
		}
		for (int i = 0; i < 100 && Application.loadedLevelName != level.sceneName; i++)
			Engine.frame();
		Engine.frame();
		return level;
	}

	/// <summary>Presses the level's start button (GameSetupMode: 20% wide, centred, at 40% height), which starts play.</summary>
	public static void play()
	{
		command("click 480 240");
	}

	/// <summary>The first enabled component of type T in the loaded scene and kept objects.</summary>
	public static T find<T>() where T : UnityEngine.Object
	{
		return UnityEngine.Object.FindObjectOfType<T>();
	}

	/// <summary>What the GUI drew last frame whose text (or style/texture name) is text.</summary>
	public static GUI.Drawn drawn(string text)
	{
		return Engine.drawn.LastOrDefault(d => d.text == text);
	}

	/// <summary>Clicks the middle of the button drawn last frame with this text or style name.</summary>
	public static string click(string text)
	{
		Rect r = Engine.drawn.Last(d => d.kind == "button" && d.text == text).rect;
		return command("click " + (int)(r.x + r.width / 2) + " " + (int)(r.y + r.height / 2));
	}
}
