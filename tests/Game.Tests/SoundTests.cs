using System.Linq;
using SoundSystem;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu's music loops and its buttons click; a level swaps the menu's music for its own.
/// </summary>
public class SoundTests
{
	static string[] playing()
	{
		return Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();
	}

	[Fact]
	public void theMenuPlaysItsMusicAndItsButtonsClick()
	{
		TestGame.menu();
		Assert.Equal(new[] { TrackName.mainMenuMusicSound.ToString() }, playing());

		TestGame.click("Instructions");
		Assert.Contains(TrackName.menuButtonPressSound.ToString(), playing());
		Assert.True(SoundManager.soundManager.DoesSoundExist(TrackName.mainMenuMusicSound));
	}

	[Fact]
	public void aLevelStopsTheMenusMusicForItsOwn()
	{
		TestGame.level("Level1");
		Assert.False(SoundManager.soundManager.DoesSoundExist(TrackName.mainMenuMusicSound));
		// One of the level music tracks the scene's sound manager offers.
		Assert.Contains(playing(), name => name == TrackName.levelMusicSound1.ToString() || name == TrackName.levelMusicSound2.ToString());
	}
}
