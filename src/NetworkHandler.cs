/*
 * Sets up the persistent Photon connection object that switches between offline single-player and
 * online multiplayer, and relays a short shared chat log. Awake keeps the object across scene
 * loads and starts in offline mode under a random player name. MultiPlayerMode connects, and when
 * a room is joined online it arms the LoadScreen on the same GameObject. Chat lines go through a
 * buffered RPC, so every client, including later joiners, builds the same capped list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NetworkHandler : Photon.MonoBehaviour
{
	public int thisid;
	private byte max_number_of_players = 2;
	public List<string> chatMessages;
	
	/// <summary>
	/// Static, so it is seeded only once per run (a value from 2 to 29) and keeps counting across
	/// reloads.
	/// </summary>
	private static int chatcounter=0;

	void Awake ()
	{
		// The int overload of Random.Range excludes the maximum, so this gives 7 to 13.
		thisid = UnityEngine.Random.Range(7, 14);
		DontDestroyOnLoad (this);
		chatMessages = new List<string> ();

		if (chatcounter == 0) {
			chatcounter=UnityEngine.Random.Range (2, 30);
		}

		PhotonNetwork.offlineMode = true;
		PhotonNetwork.playerName = "Player " + UnityEngine.Random.Range (5, 25);
	}
	
	private void Connect ()
	{
		PhotonNetwork.ConnectUsingSettings ("dayum");
	}
	
	public void AddChatMessage (string m)
	{
		GetComponent<PhotonView>().RPC ("AddChatMessage_RPC", PhotonTargets.AllBuffered, m);
	}
	
	[RPC]
	public void AddChatMessage_RPC (string m)
	{
		// Keeps at most five lines by dropping the oldest: with five stored, the first is removed
		// before the new one is added.
		while (chatMessages.Count >= 5)
			chatMessages.RemoveAt (0);
		
		chatMessages.Add (m);
		chatcounter++;
	}

	public void SinglePlayerMode() {
		PhotonNetwork.offlineMode = true;
		OnJoinedLobby ();
	}

	public void MultiPlayerMode() {
		PhotonNetwork.offlineMode = false;
		Connect ();
	}
	
	private void OnJoinedLobby ()
	{
	}

	private void OnPhotonRandomJoinFailed ()
	{
	}

	public void Disconnect () {
		Destroy (GameObject.Find ("Network"));
		PhotonNetwork.LeaveRoom ();
		PhotonNetwork.LeaveLobby ();
		PhotonNetwork.Disconnect ();
	}

	private void OnJoinedRoom ()
	{
		// LoadScreen must be a component on this same GameObject, or the cast gives null.
		if (PhotonNetwork.offlineMode == false) {
			Debug.Log ("off not");
			LoadScreen loadScreen = (LoadScreen) gameObject.GetComponent(typeof(LoadScreen));
			loadScreen.begin();
		}
		
		AddChatMessage ("Spawning Player " + chatcounter + " is master? " + PhotonNetwork.isMasterClient + " Roominfo : " + PhotonNetwork.room.ToString());
	}
}
