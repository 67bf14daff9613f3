/*
 * Defines a defender with firepower 0.7, toughness 250, speed 0.16 and sight range 3.
 */
using UnityEngine;

public class Infantry : Defender, UnitVisibility
{
	protected override double getFirepower ()
	{
		return 0.7;
	}

	protected override double getToughness ()
	{
		return 250;
	}

	public override float getSpeed ()
	{
		return 0.16f;
	}

    #region UnitVisibility implementation

    public float visibilityRange ()
    {
        return 3;
    }

    #endregion
}
