/*
 * Defines a strong attacker with firepower 0.7, toughness 270, the base default speed and sight
 * range 2.8.
 */
using UnityEngine;

public class Mechanized : AttackerStrong, UnitVisibility
{
	protected override double getFirepower ()
	{
		return 0.7;
	}

	protected override double getToughness ()
	{
		return 270;
	}

	public override float getSpeed ()
	{
		return DEFAULT_SPEED;
	}

    #region UnitVisibility implementation

    public float visibilityRange ()
    {
        return 2.8f;
    }

    #endregion
}
