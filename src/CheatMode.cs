using UnityEngine;

/// <summary>
/// Set in a level scene's inspector: the player who cheats and whether the debug overlay shows.
/// Without a CheatMode in the scene nobody cheats and nothing is debugged.
/// </summary>
public class CheatMode : MonoBehaviour
{
	public Player cheatingPlayer;
	public bool debugging;

	public static bool isCheating(Player player) {
		CheatMode cheatMode = FindObjectOfType(typeof(CheatMode)) as CheatMode;
		return cheatMode != null && player != null && cheatMode.cheatingPlayer == player;
	}

	public static bool isDebugging() {
		CheatMode cheatMode = FindObjectOfType(typeof(CheatMode)) as CheatMode;
		return cheatMode != null && cheatMode.debugging;
	}
}
