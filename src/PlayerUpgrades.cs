/*
 * Tracks one player's upgrade points and how they are spread over unit types. addProgress turns
 * accumulated seconds into available upgrades, one for every 99 seconds. spendUpgrade assigns
 * those upgrades to a unit type, up to three per type, and plays a sound. The getters report the
 * per-type levels, returning zero for type indices outside the array.
 */
using UnityEngine;
using Game;
using SoundSystem;

/// <summary>
/// Class that contains and keeps track of the player's upgrades.
/// </summary>
public class PlayerUpgrades
{
        private const int UPGRADE_TIME = 99;
        public const int MAX_UPGRADES = 3;
        private float progress;
        private int availableUpgrades;
        private int[] unitTypeUpgrades;
        
        public PlayerUpgrades ()
        {
                progress = 0;
                availableUpgrades = 0;
                // One slot per unit type, indexed by the UnitType cast to int.
                unitTypeUpgrades = new int[UnitFactory.numberOfTypes()];
        }

        public void addProgress (float seconds)
        {
                progress += seconds;
                // Grants at most one upgrade per call, carrying the remainder: 98.5 plus 1 gives
                // one upgrade and leaves 0.5.
                if (progress >= UPGRADE_TIME) {
                        availableUpgrades++;
                        progress -= UPGRADE_TIME;
                        EventDispatcher.dispatch(Events.UpgradeReady);
                }
        }

        public void spendUpgrade (Unit unit)
        {
                int type = (int)unit.unitType ();
                spendUpgrade (type);
        }

        public void spendUpgrade (int type)
        {
                // Spends every available upgrade on this one type, capped at MAX_UPGRADES. For
                // example, a type at 2 with 3 available receives only 1, leaving 2 available.
                // Nothing happens, and no sound plays, if the type is already at 3 or none are
                // available.
                if (unitTypeUpgrades [type] < MAX_UPGRADES && availableUpgrades > 0) {
                        int upgrade = availableUpgrades;
                        if(unitTypeUpgrades[type] + upgrade > MAX_UPGRADES) {
                     upgrade = MAX_UPGRADES - unitTypeUpgrades[type];
             }
                        unitTypeUpgrades [type] += upgrade;
                        availableUpgrades -= upgrade;
						SoundManager.InitSound(TrackName.upgraderSound, TrackType.effects);
                }
        }

        public int getAvailableUpgrades ()
        {
                return availableUpgrades;
        }

        public int getUpgradesForUnit (Unit unit)
        {
                int type = (int)unit.unitType ();
                // Returns zero instead of indexing past the array for types it has no slot for.
                if (unitTypeUpgrades.Length <= type) {
                        return 0;
                }
                
                return unitTypeUpgrades [type];
        }

        public int getUpgradesForUnit (UnitType type)
        {
                if (unitTypeUpgrades.Length <= (int)type) {
                        return 0;
                }
				
                return unitTypeUpgrades [(int)type];
        }
}
