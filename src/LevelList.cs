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
	}

	public void beginGame() {
	}
}
