using UnityEngine;

/// <summary>
/// An ordered list of levels that can begin one of them.
/// </summary>
public class LevelList : MonoBehaviour
{
	public Level[] levels;

	public virtual Level getLevel(int index) {
		return levels[index];
	}

	public virtual void beginGame(int index) {
		begin(getLevel(index));
	}

	/// <summary>
	/// Begins the level that getLevel gives for the first index; a subclass that picks its own
	/// level in getLevel ignores the index.
	/// </summary>
	public virtual void beginGame() {
		begin(getLevel(0));
	}

	private void begin(Level level) {
		// Keeps the level object alive across the scene load.
		level.retain();
		StartCoroutine(LoadingScreen.loadingScreen.LoadingScreenLevelStart(level.sceneName));
	}
}
