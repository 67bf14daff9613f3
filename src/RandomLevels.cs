using UnityEngine;

/// <summary>
/// Begins one of its levels at random.
/// </summary>
public class RandomLevels : LevelList
{
	public override void beginGame() {
		// A quick game is no campaign, so winning it records no progress.
		Campaign.isPlayingCampaign = false;
		beginGame(Random.Range(0, levels.Length));
	}
}
