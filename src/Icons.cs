/*
 * Serves textures to static callers through the instance that last ran Awake. Every static getter
 * reads that instance, so an Icons component must have woken before any call.
 */
using UnityEngine;

public class Icons : MonoBehaviour
{
    public Texture upgradeButtonHighlight;
    public Texture[] upgradeicons;
    public Texture highlightDefault, highlightFast, highlightHeavy, highlightRanged;

    private static Icons singleton;

    internal void Awake ()
    {
        singleton = this;
    }

    public static Texture getUpgradeIcon (int level)
    {
        // Levels are 1-based and capped at the array length, so with 3 icons, level 5 returns the
        // third icon.
        if (level>singleton.upgradeicons.Length)
            level = singleton.upgradeicons.Length;
        return singleton.upgradeicons[level-1];
    }

    public static Texture getHighlight (IUnit unit)
    {
        if (unit.unitType() == UnitType.AttackerFast)
            return singleton.highlightFast;
        if (unit.unitType() == UnitType.AttackerStrong)
            return singleton.highlightHeavy;
        if (unit.unitType() == UnitType.AttackerRanged)
            return singleton.highlightRanged;
        // Unit types other than the three attacker kinds get the default highlight.
        return singleton.highlightDefault;
    }

    public static Texture getHighlight (string buttonName)
    {
        if (buttonName == "upgradeButton")
            return singleton.upgradeButtonHighlight;
        return singleton.highlightDefault;
    }
}
