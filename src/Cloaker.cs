using UnityEngine;

/// <summary>
/// Cloaking unit based on MobileUnit
/// </summary>
public class Cloaker : MobileUnit {

    /// <summary>
    /// Measured in grid squares, how far does cloaking reach
    /// </summary>
    /// <returns></returns>
    public float cloakDistance()
    {
        // 3 squares plus about 1 per level, e.g. level 2 gives 4.998.
        return 3 + getUpgradeLevel() * 3.33f * 0.3f;
    }
}
