using UnityEngine;

/// <summary>
/// The Detection unit by default reveals enemies and Cloaking units within 5 tiles.
/// Upgrading it gives 1.665 tiles of extra reach per level.
/// </summary>
public class Detector : MobileUnit {

    /// <summary>
    /// Returns the distance detector wants to keep to enemies
    /// </summary>
    /// <returns>how far to keep to enemies</returns>
    public float getDetectionDistance()
    {
        // Adds 1.665 per level, e.g. level 2 gives 8.33.
        return 5 + getUpgradeLevel() * 3.33f * 0.5f;
    }
}
