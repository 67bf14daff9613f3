using UnityEngine;

/// <summary>
/// A list of levels played in order; its progress is kept in PlayerPrefs.
/// </summary>
public class Campaign : LevelList
{
	public static bool isPlayingCampaign;

	public static Campaign getCurrent() {
		return null;
	}

	public bool isStarted() {
		return false;
	}

	public bool isFinished() {
		return false;
	}

	public void reset() {
	}

	public override void beginGame(int index) {
	}

	public new void beginGame() {
	}

	public void levelCompleted() {
	}

	public bool allUnlocked() {
		return true;
	}

	public int totalTokenCost() {
		return 0;
	}
}
