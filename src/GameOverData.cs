using UnityEngine;
using Game;

//Storage for data after the game has ended
public class GameOverData : MonoBehaviour {
	public double timePlayed;
	public int unitsLost;
	public int unitsDestroyed;
	public int[] controlPercent;

	public Color localPlayerColor;
	public Color opponentColor;

	internal bool localPlayerWon;


	void Awake() {
		// Keeps the stats alive across the scene change to the end-of-game screen.
		DontDestroyOnLoad (this); //Stop this object from being destroyed when switching scenes
	}


	/// <summary>
	/// Runs after the next scene loads, passes the stats to the end-of-game screen if one exists,
	/// then destroys itself so stale data cannot carry over.
	/// </summary>
	void OnLevelWasLoaded(int level) {
		//Notify game over screen about stats
		var overScreen = (GameOverScreen)GameObject.FindObjectOfType (typeof(GameOverScreen));
		if (overScreen != null) {
			overScreen.hasWon (localPlayerWon);
			// Fractional seconds are truncated for display.
			overScreen.timePlayed = (int)this.timePlayed;
			overScreen.unitsLost = this.unitsLost;
			overScreen.unitsDestroyed = this.unitsDestroyed;
			overScreen.controlPercent = this.controlPercent;
			overScreen.playerColor = this.localPlayerColor;
			overScreen.opponentColor = this.opponentColor;
			overScreen.enabled = true;
		}

		//If win - record campaign level as completed
		if (localPlayerWon && Campaign.isPlayingCampaign) {
			var campaign = Campaign.getCurrent ();
			if (campaign != null) {
				campaign.levelCompleted ();
			}
		}

		//Reset
		localPlayerWon = false;
		Destroy (this.gameObject); //Delete self
	}
}
