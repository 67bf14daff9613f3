/*
 * Defines a strong attacker that also implements IResistRanged, with firepower 2.2, toughness 100,
 * speed 0.36 and sight range 1.7.
 */
using UnityEngine;

public class Armour : AttackerStrong, IResistRanged, UnitVisibility
{
	protected override double getFirepower ()
	{
		return 2.2;
	}

	protected override double getToughness ()
	{
		return 100;
	}

	public override float getSpeed ()
	{
		return 0.36f;
	}

    #region UnitVisibility implementation

    public float visibilityRange ()
    {
        return 1.7f;
    }

    #endregion
}
