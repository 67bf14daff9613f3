/*
 * On Awake, hands the Unit on this object to the configured player and its production, then adds 1
 * health.
 */
using UnityEngine;

public class ControlledUnit : MonoBehaviour
{
	public Player player;
	
	void Awake ()
	{
		Unit unit = GetComponent<Unit> ();
		unit.setPlayer (player);
		unit.setProduction (player.production);
		player.production.addUnit (unit);
		unit.addHealth(1);
	}
}
