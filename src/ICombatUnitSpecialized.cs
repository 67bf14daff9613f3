/*
 * Lets a unit report how much firepower it has against a given mobile enemy.
 */
using UnityEngine;

public interface ICombatUnitSpecialized {
    float getFirepowerAgainst(MobileUnit enemy);
}
