/*
 * Assigns the Polygon on this object to the configured player at start and logs when it is polygon
 * 0.
 */
using UnityEngine;

using Map;

public class ControlledPolygon : MonoBehaviour
{
	public Player player;

	void Start ()
	{
		Polygon poly = GetComponent<Polygon> ();
		poly.setControllingPlayer (player);
		if (poly.id == 0)
			Debug.Log ("Controlled Polygon 0");
	}
}
