/*
 * Creates each client's own base and player and links them across the network through a chain of
 * buffered RPCs. A non-master client that is connected starts it all by sending initMultiplayer to
 * everyone. On each client, initMultiplayer instantiates that client's objects and broadcasts
 * their view IDs so every client can pair player and base. Update then polls until two players and
 * two bases exist and both have a production queue. The master client reports first with
 * FirstPlayerReady, and the other client answers by broadcasting bothPlayersLoaded. Offline, the
 * BothPlayersLoaded event is dispatched at once.
 */
using UnityEngine;
using Game;

public class MultiplayerMode : MonoBehaviour
{
	private PhotonView photonView;
	private GameObject baseObj;
	private GameObject playerObj;
	/// <summary>
	/// Turned on by initMultiplayer on the master client and by FirstPlayerReady on the other
	/// client, so the non-master client only polls after the master client has reported.
	/// </summary>
	private bool checkForBases;

	public MultiplayerMode() { }

	void Start ()
	{
		photonView = GetComponent<PhotonView> ();
		WaitForSecondPlayer ();
	}

	public void Update ()
	{
		if (!checkForBases)
			return;
		Player[] players = FindObjectsOfType<Player> ();
		Production[] bases = FindObjectsOfType<Production> ();
		// The ProductionGUI.queue test is what waits for SetUpBaseAndPlayerParameters to have run
		// for both players on this client.
		if (players.Length == 2 && bases.Length == 2 &&
		    players [0].gameObject.GetComponent<ProductionGUI> ().queue && players [1].gameObject.GetComponent<ProductionGUI> ().queue) {
			checkForBases = false;
			Debug.Log ("Ntered as player " + playerObj.gameObject.name);
			if (PhotonNetwork.isMasterClient) {
				PhotonNetwork.RPC (photonView, "FirstPlayerReady", PhotonTargets.Others);
			} else {
				// AllBuffered also runs bothPlayersLoaded locally, so both clients dispatch the
				// event from the same RPC.
				PhotonNetwork.RPC (photonView, "bothPlayersLoaded", PhotonTargets.AllBuffered);
			}
		}
	}

	[RPC]
	private void FirstPlayerReady() {
		checkForBases = true;
	}

	private void WaitForSecondPlayer() {
		if (PhotonNetwork.connected) {
			if(!PhotonNetwork.isMasterClient)
				PhotonNetwork.RPC(photonView, "initMultiplayer", PhotonTargets.AllBuffered);
		} else {
			EventDispatcher.dispatch(Events.BothPlayersLoaded);
		}
	}

	/// <summary>
	/// Linear scan of every PhotonView in the scene; returns null when no view has the ID.
	/// </summary>
	private PhotonView GetPhotonViewWithId(int id) {
		PhotonView[] objects = FindObjectsOfType<PhotonView>();
		foreach (PhotonView currObj in objects) {
			if(currObj.viewID == id) {
				return currObj;
			}
		}
		return null;
	}

	[RPC]
	void initMultiplayer () {
		if (isFirstPlayer ()) {
			// The master client's base goes to x = 10 and its player to x = -1; the other client
			// uses x = -10 and x = -2.
			baseObj = PhotonNetwork.Instantiate ("Base", new Vector3 (10, 3, 0), Quaternion.Euler (90, 0, 0), 0);
			baseObj.name = "Base 1";
			playerObj = PhotonNetwork.Instantiate ("HumanPlayer", new Vector3 (-1f, -1f, -1f), Quaternion.identity, 0);
			playerObj.name = "Player 1";
			GameObject.Find ("Mouse control").GetComponent<MouseController> ().controllingPlayer = playerObj.GetComponent<Player>();
			int baseId = baseObj.GetComponent<PhotonView> ().viewID;
			int playerId = playerObj.GetComponent<PhotonView> ().viewID;
			// This branch only runs on the master client, so this is always 1 here; in the else
			// branch it is always 2.
			int playerNumber = PhotonNetwork.isMasterClient? 1 : 2;
			// Buffered so that a client whose objects arrive later can still resolve both view
			// IDs.
			PhotonNetwork.RPC(photonView, "SetUpBaseAndPlayerParameters", PhotonTargets.AllBuffered, playerNumber, baseId, playerId);
			checkForBases = true;
		} else {
			baseObj = PhotonNetwork.Instantiate ("Base", new Vector3 (-10, 3, 0), Quaternion.Euler (90, 0, 0), 0);
			baseObj.name = "Base 2";
			playerObj = PhotonNetwork.Instantiate ("HumanPlayer", new Vector3 (-2f, -1f, -1f), Quaternion.identity, 0);
			playerObj.name = "Player 2";
			GameObject.Find ("Mouse control").GetComponent<MouseController> ().controllingPlayer = playerObj.GetComponent<Player>();
			int baseId = baseObj.GetComponent<PhotonView> ().viewID;
			int playerId = playerObj.GetComponent<PhotonView> ().viewID;
			int playerNumber = PhotonNetwork.isMasterClient? 1 : 2;
			PhotonNetwork.RPC(photonView, "SetUpBaseAndPlayerParameters", PhotonTargets.AllBuffered, playerNumber, baseId, playerId);
		}
	}

	[RPC]
	void SetUpBaseAndPlayerParameters (int playerInt, int baseViewId, int playerViewId) {
		Debug.Log ("Setting up bases " + playerInt); 
		// A missing view is logged and nothing is set up.
		PhotonView playerView = GetPhotonViewWithId (playerViewId);
		PhotonView baseView = GetPhotonViewWithId (baseViewId);
		if (!playerView)
			Debug.Log ("Player never properly gotten in " + playerInt);
		if (!baseView)
			Debug.Log ("Base never properly gotten in " + playerInt);
		if (!playerView || !baseView)
			return;
		// The player and base are linked both ways. Setting the ProductionGUI queue last is what
		// lets the readiness check in Update pass.
		Player player = playerView.gameObject.GetComponent<Player> ();
		Production baseProd = baseView.gameObject.GetComponent<Production> ();
		player.gameObject.name = "Player " + playerInt;
		baseProd.gameObject.name = "Base " + playerInt;
		// Player 1 is always green and any other number red, whichever client runs this.
		player.color = playerInt == 1 ? Color.green : Color.red;
		baseProd.controllingPlayer = player;
		player.production = baseProd;
		player.gameObject.GetComponent<ProductionGUI>().queue = baseProd;
	}

	private bool isFirstPlayer () {
		return PhotonNetwork.isMasterClient;
	}

	public GameObject getPlayerGameObject() {
		return playerObj;
	}

	[RPC]
	void bothPlayersLoaded () {
		EventDispatcher.dispatch(Events.BothPlayersLoaded);
	}
}
