/*
 * Common contract for units, met both by scene Units and by VirtualUnit.
 */
using UnityEngine;

public interface IUnit
{
    UnitType unitType();

    Player getPlayer();
    bool isAlive();
    Texture getIcon();

    void upgrade();
    int getUpgradeLevel();
    void destroy();
}
