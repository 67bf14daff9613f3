using UnityEngine;

/// <summary>
/// Begins one of its levels at random.
/// </summary>
public class RandomLevels : LevelList
{
}
