/*
 * A unit known only by its type and owner, with no scene object. It reports that it is not alive
 * and that its upgrade level is 0, takes its icon from UnitFactory by type, and spends upgrades by
 * type index. destroy does nothing.
 */
using UnityEngine;

public class VirtualUnit : IUnit
{
    private UnitType type;
    private Player player;

    public VirtualUnit(UnitType type, Player player)
    {
        this.type = type;
        this.player = player;
    }

    public UnitType unitType()
    {
        return type;
    }

    public Player getPlayer()
    {
        return player;
    }

    public bool isAlive()
    {
        return false;
    }

    public Texture getIcon()
    {
        return UnitFactory.getIcon((int)type);
    }

    public void upgrade() {
        if (player != null) {
            player.getUpgrades().spendUpgrade((int)type);
        }
    }

    public int getUpgradeLevel() {
        return 0;
    }

    public void destroy() {

    }
}
