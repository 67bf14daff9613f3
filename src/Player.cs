/*
 * Represents one side in a match. It is wired to its base Production when the LevelLoaded event
 * fires, and it counts as defeated once that production is cleared. Static helpers search the
 * scene for the local, other or AI player. The local-player test uses attached GUI components
 * offline and MultiplayerMode's player object online.
 */
using UnityEngine;
using Game;

/// <summary>
/// Class that represents a player, its units and production.
/// </summary>
public class Player : MonoBehaviour, EventObserver
{
	public Production production;
	public Color color;
    public Color upgradeColor;
	/// <summary>
	/// onEvent ignores its argument because this is the only event the player registers for.
	/// </summary>
	private Game.Events trigger = Events.LevelLoaded;
	private PlayerUpgrades upgrades  = null;

	public Player() { }

	void Awake(){
		EventDispatcher.listenForEvent(trigger, this);
	}
	
	public void onEvent(Events eventType)
	{
		init();
	}
	void OnDestroy()
    {
        EventDispatcher.remove(trigger, this);
    }
	
	private void init()
	{
		// Forces full opacity whatever alpha the inspector color had.
		color.a=1;
		production.player=this;
		if (production.gameObject.GetComponent<Renderer>() != null) {
            production.gameObject.GetComponent<Renderer>().material.color=color;
		}
		if (getBaseNode()!=null){
		// Claims the player's own base Node so that capture and defeat logic treat it as owned.
		getBaseNode().setControllingPlayer(this);
		}
	}
	
	public Node getBaseNode ()
	{
		if (production == null) {
			return null;
		}
		return production.gameObject.GetComponent<Node> ();
	}

	public void defeat() {
		// Destroys every queued unit, then disables and detaches the production; isDefeated
		// becomes true from here on.
		for (int i = 0; i < production.units.Length; i++) {
			production.units[i].destroy ();
		}
		production.enabled = false;
		production = null;
	}

	public bool isDefeated() {
		return production == null;
	}

	public bool isLocalPlayer() {
		// single player always local player
		if (PhotonNetwork.offlineMode)
			return this.GetComponent<ProductionGUI> () != null || this.GetComponent<ReplayPanel>() != null; 

		// Online, only the player object created by this client's MultiplayerMode counts as local.
		return this.gameObject == GameObject.FindObjectOfType<MultiplayerMode>().getPlayerGameObject ();
	}

	public static Player findLocalPlayer() {
		Player[] players = FindObjectsOfType(typeof(Player)) as Player[];
		foreach (Player player in players)
		{
			if (player.isLocalPlayer())
			{
				return player;
			}
		}
        // When no player qualifies as local, the first one found is returned instead.
        return players[0];
	}
	
	public static Player findOtherPlayer() {
		Player[] players = FindObjectsOfType(typeof(Player)) as Player[];
		foreach (Player player in players)
		{
			if (!player.isLocalPlayer())
			{
				return player;
			}
		}
		throw new UnityException("Could not find other player.");
	}

	public static Player findAIPlayer() {
		AIPlayerController[] players = FindObjectsOfType(typeof(AIPlayerController)) as AIPlayerController[];
		if (players.Length > 0)
		{
			return players[0].AIPlayer;
		}
		throw new UnityException("Could not find AI player.");
	}

	public PlayerUpgrades getUpgrades() {
		// Created on first request, so each player keeps one upgrade record for its lifetime.
		if (upgrades == null) {
			upgrades = new PlayerUpgrades();
		}
		return upgrades;
	}
    private bool _isAI = false;
    public void setIsAI() {
        _isAI = true;
    }

    public bool isAI() {
        return _isAI;
    }
}
