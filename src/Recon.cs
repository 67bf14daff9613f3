/*
 * Defines a fast attacker with firepower 0.7, toughness 100, speed 1.0 and sight range 4.
 */
using UnityEngine;

public class Recon : AttackerFast, UnitVisibility
{
	protected override double getFirepower ()
	{
		return 0.7;
	}

	protected override double getToughness ()
	{
		return 100;
	}

	public override float getSpeed ()
	{
		return 1.0f;
	}

    #region UnitVisibility implementation

    public float visibilityRange ()
    {
        return 4;
    }

    #endregion
}
