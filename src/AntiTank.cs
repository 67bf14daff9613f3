/*
 * Defines a strong attacker whose firepower depends on the target: 3.5 against Armour, 1.8 against
 * Recon, 1 against Mechanized and 0.5 otherwise. It has toughness 75 and sight range 3.
 */
using UnityEngine;

public class AntiTank : AttackerStrong, ICombatUnitSpecialized, UnitVisibility
{
	public float getFirepowerAgainst(MobileUnit enemy)
	{
		if (enemy is Armour)
			return 3.5f;

		if (enemy is Mechanized)
			return 1f;

		if (enemy is Recon)
			return 1.8f;

		//default:
		return 0.5f;
	}

	protected override double getToughness ()
	{
		return 75;
	}

	public override float getSpeed ()
	{

		return 0.6f;
	}

    #region UnitVisibility implementation

    public float visibilityRange ()
    {
        return 3;
    }

    #endregion
}
