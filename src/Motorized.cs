/*
 * Defines a fast attacker with firepower 0.6, toughness 250, speed 0.6 and sight range 2.8.
 */
using UnityEngine;

public class Motorized : AttackerFast, UnitVisibility
{
	protected override double getFirepower ()
	{
		return 0.6;
	}

	protected override double getToughness ()
	{
		return 250;
	}

	public override float getSpeed ()
	{
		return 0.6f;
	}

    #region UnitVisibility implementation

    public float visibilityRange ()
    {
        return 2.8f;
    }

    #endregion
}
