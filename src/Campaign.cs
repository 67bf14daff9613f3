using UnityEngine;

/// <summary>
/// A list of levels played in order; its progress is kept in PlayerPrefs.
/// </summary>
public class Campaign : LevelList
{
	/// <summary>
	/// Set on the campaign whose progress is kept under "savedLevel", which the menu and the level
	/// selection read; every other campaign keeps it under a key of its own.
	/// </summary>
	public bool isDefault;

	public static bool isPlayingCampaign;

	/// <summary>
	/// The index of the level last begun; it outlives the scene load, so a win can be recorded
	/// back in the menu.
	/// </summary>
	private static int playingLevel;

	public static Campaign getCurrent() {
		string current = PlayerPrefs.GetString("currentCampaign");
		foreach (Campaign campaign in FindObjectsOfType<Campaign>()) {
			if (campaign.name == current)
				return campaign;
		}
		return null;
	}

	/// <summary>
	/// The progress is the index of the first level not yet won, so levels up to and including it
	/// are playable; a campaign counts as started once its first level has been won.
	/// </summary>
	private string progressKey() {
		return isDefault ? "savedLevel" : "savedLevel " + name;
	}

	public bool isStarted() {
		return PlayerPrefs.GetInt(progressKey()) > 0;
	}

	public bool isFinished() {
		return PlayerPrefs.GetInt(progressKey()) >= levels.Length;
	}

	public void reset() {
		PlayerPrefs.SetInt(progressKey(), 0);
	}

	/// <summary>
	/// A locked level of an extra campaign is not begun: its unlock popup opens instead, as a
	/// click on it in the level selection does.
	/// </summary>
	public override void beginGame(int index) {
		Level level = levels[index];
		if (!isDefault && !Monetization.LevelUnlock.isLevelUnlocked(level)) {
			Monetization.LevelUnlock.unlockLevel(level);
			return;
		}
		isPlayingCampaign = true;
		playingLevel = index;
		PlayerPrefs.SetString("currentCampaign", name);
		base.beginGame(index);
	}

	/// <summary>
	/// Goes on at the first level not yet won.
	/// </summary>
	public override void beginGame() {
		beginGame(PlayerPrefs.GetInt(progressKey()));
	}

	public void levelCompleted() {
		// Winning an earlier level again keeps the progress already made.
		if (playingLevel >= PlayerPrefs.GetInt(progressKey()))
			PlayerPrefs.SetInt(progressKey(), playingLevel + 1);
	}

	public bool allUnlocked() {
		foreach (Level level in levels) {
			if (!Monetization.LevelUnlock.isLevelUnlocked(level))
				return false;
		}
		return true;
	}

	public int totalTokenCost() {
		int cost = 0;
		foreach (Level level in levels) {
			if (!Monetization.LevelUnlock.isLevelUnlocked(level))
				cost += level.tokenCost;
		}
		return cost;
	}
}
