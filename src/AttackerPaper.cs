/*
 * Attacker with no overrides: CombatUnit's default firepower 1.0 and toughness 100.
 */
using UnityEngine;

public class AttackerPaper : AttackerUnit {

}
