using UnityEngine;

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

	public void retain() {
	}
}
