/*
 * A mobile unit that adds nothing to MobileUnit's movement and visibility.
 */
using UnityEngine;

public class SuppliedUnit : MobileUnit
{
    public SuppliedUnit()
    {

    }
}
