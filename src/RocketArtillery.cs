/*
 * Defines a ranged attacker with firepower 0.1, toughness 30, sight 1.5 and firing range 3.8. Its
 * speed drops from 0.32 to 0.24 while it is shooting.
 */
using UnityEngine;

public class RocketArtillery : AttackerRanged, UnitVisibility
{
	protected override double getFirepower ()
	{
		return 0.1;
	}

	protected override double getToughness ()
	{
		return 30;
	}

	public override float getSpeed ()
	{
		if (isShooting())
			return 0.24f;
		
		return 0.32f;
	}

    #region UnitVisibility implementation

    public float visibilityRange ()
    {
        return 1.5f;
    }

    #endregion

    protected override float getRange()
    {
        return 3.8f;
    }
}
