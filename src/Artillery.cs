/*
 * Defines a ranged attacker with firepower 0.5, toughness 50, sight 1.8 and firing range 2.8. Its
 * speed drops from 0.32 to 0.04 while it is shooting.
 */
using UnityEngine;

public class Artillery : AttackerRanged, UnitVisibility
{
	protected override double getFirepower ()
	{
		return 0.5;
	}

	protected override double getToughness ()
	{
		return 50;
	}

	public override float getSpeed ()
	{
		if (isShooting())
			return 0.04f;

		return 0.32f;
	}

    #region UnitVisibility implementation

    public float visibilityRange ()
    {
        return 1.8f;
    }

    #endregion

    protected override float getRange()
    {
        return 2.8f;
    }
}
