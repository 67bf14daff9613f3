using UnityEngine;

/// <summary>
/// Base class for attacker units. Attackers have some amount of firepower,
/// and move fast
/// </summary>
public abstract class AttackerUnit : CombatUnit {
}
