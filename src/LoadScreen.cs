/*
 * Starts the networked game once both sides are ready: the master client waits until the room
 * holds at least two players, and any other client waits until the master client has published a
 * "scene" custom property. Nothing happens until begin() sets loading to 1. In the online case
 * that call comes from NetworkHandler.OnJoinedRoom. While the master client is waiting, OnGUI
 * shows a waiting label. Both paths end in NetworkLevelSelect.beginGame.
 */
using UnityEngine;
using Game;

public class LoadScreen : MonoBehaviour
{
	private NetworkLevelSelect multiplayer;
	/// <summary>
	/// 1 once begin() has been called and the game has not yet been started; 0 otherwise.
	/// </summary>
	private int loading = 0;
	/// <summary>
	/// Only the master client's waiting path sets this; true hides the waiting label for good.
	/// </summary>
	private bool secondplayerjoined;
	public LoadScreen ()
	{
	}

	void Start ()
	{
		multiplayer = FindObjectOfType (typeof(NetworkLevelSelect)) as NetworkLevelSelect;
	}
	
	public void begin ()
	{
		loading = 1;
	}

	void Update ()
	{
		if (IsFirstPlayer ()) {
			if (isWaiting ())
				waitForSecondPlayer ();
		} else {
			// sceneSetByFirstPlayer resets loading to 0 when it succeeds, so loadGame runs only
			// once on this client.
			if (loading == 1 && sceneSetByFirstPlayer ()) {
				loadGame ();
			}
		}
	}

	void waitForSecondPlayer ()
	{
		if(PhotonNetwork.playerList.Length >= 2) {
			// Clearing loading first makes isWaiting false, so later frames neither call this
			// method again nor draw the label.
			loading = 0;
			loadGame();
			secondplayerjoined = true;
		} else {
			secondplayerjoined = false;
		}
	}

	private void loadGame() {
		multiplayer.beginGame (); 
	}

	void OnGUI ()
	{
		if(isWaiting()) {
			GUI.depth = 0;
			// Integer division gives a small offset: a 1920x1200 screen gives 2,2, and anything
			// narrower than 960 or shorter than 600 gives 0.
			int dw = Screen.width/DEFAULT_WIDTH;
			int dh = Screen.height/DEFAULT_HEIGHT;
			Rect position = new Rect (dw, dh, Screen.width/2, Screen.height/5);
			GUI.Label (position, "Waiting for other player");
		}
	}

	private void CancelSearch ()
	{
		PhotonNetwork.LeaveRoom ();
		PhotonNetwork.LeaveLobby ();
	}

      private const int DEFAULT_WIDTH = 960, DEFAULT_HEIGHT = 600;

	private bool isWaiting ()
	{
		return !secondplayerjoined && loading == 1;
	}

	private bool IsFirstPlayer ()
	{
		return PhotonNetwork.isMasterClient;
	}

	/// <summary>
	/// Only checks that the key exists; NetworkLevelSelect reads the actual level index when the
	/// game begins.
	/// </summary>
	private bool sceneSetByFirstPlayer ()
	{
		ExitGames.Client.Photon.Hashtable prop = PhotonNetwork.masterClient.customProperties;
		if (prop.ContainsKey ("scene")) {
			loading = 0;
			return true;
		}
		return false;
	}
}
