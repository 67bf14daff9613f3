/*
 * Chooses the level for a networked match. The master client picks a random level and publishes
 * its index as the "scene" custom property. The other client reads that property to load the same
 * level. beginGame clears the campaign flag before handing off to the base list.
 */
using UnityEngine;
using System.Collections;
using System;

public class NetworkLevelSelect : LevelList {
	private System.Random rand = new System.Random ();

	internal void Start ()
	{
	}

	public override Level getLevel (int levelToStart)
	{
		if (PhotonNetwork.isMasterClient) {
			return FirstPlayerJoinRoom ();
		} else {
			return SecondPlayerJoinRoom ();
		}
	}

	public override void beginGame (int levelToStart)
	{
		Campaign.isPlayingCampaign = false;
		base.beginGame ();
	}

	private Level FirstPlayerJoinRoom ()
	{
		// Upper bound is exclusive, so i always indexes a valid level.
		int i = rand.Next (0, levels.Length);
		ExitGames.Client.Photon.Hashtable prop;
		prop = new ExitGames.Client.Photon.Hashtable { { "scene", i } };
		PhotonNetwork.player.SetCustomProperties (prop);
		return levels [i];
	}
	
	private Level SecondPlayerJoinRoom ()
	{
		ExitGames.Client.Photon.Hashtable prop = PhotonNetwork.masterClient.customProperties;
		if (prop.ContainsKey ("scene")) {
			// The property value is turned into a string and parsed back to an int index.
			return levels [int.Parse (prop ["scene"] + "")];
		}

		throw new UnityException ("MasterClient had no scene attached.");
	}
}
