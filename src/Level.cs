using UnityEngine;
using Game;

/// <summary>
/// One playable level: the scene to load and the settings it hands to the level scene.
/// </summary>
public class Level : MonoBehaviour
{
	public string sceneName;
	public Texture icon;
	public int tokenCost;
	public UnitType[] availableUnits;
	public AI.Plan[] strategies;
	public float actionsPerSecond = 1;

	private bool retained;

	/// <summary>
	/// Keeps this level across the scene load, so that it can set up its scene once it has loaded.
	/// </summary>
	public void retain() {
		retained = true;
		DontDestroyOnLoad(gameObject);
	}

	/// <summary>
	/// Runs after the scene's Awake, so every part of the level is listening by now. A level that
	/// was never retained is part of the scene that loaded and does nothing.
	/// </summary>
	void OnLevelWasLoaded(int index) {
		if (!retained)
			return;
		// Any other scene (the menu) ends the level.
		if (Application.loadedLevelName != sceneName) {
			Destroy(gameObject);
			return;
		}
		// The settings go in before LevelLoaded, as the AI reads them when it starts.
		foreach (Production production in FindObjectsOfType<Production>())
			production.setAvailableUnits(availableUnits);
		foreach (AIPlayerController ai in FindObjectsOfType<AIPlayerController>()) {
			ai.setStrategies(strategies);
			ai.setActionsPerSecond(actionsPerSecond);
		}
		EventDispatcher.dispatch(Events.LevelLoaded);
	}
}
