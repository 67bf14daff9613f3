/*
 * Ends a match once at most one player is undefeated. It registers in Awake; the LevelLoaded event
 * gathers the players, the network handler and the control points, and starts a countdown. While
 * exactly one player remains, Update counts down 3 seconds before declaring victory, whereas
 * checkVictory ends the match at once. victory records the local player's result, adjusts the AI
 * advantage, dispatches LevelWon, disconnects and loads the menu scene through Photon.
 */
using UnityEngine;
using System;

public class VictoryCondition : MonoBehaviour, EventObserver
{
    private const double PROGRESS_PER_SEC = 3.0;

    public Node[] controlPoints;
    public GameOverData gameOverData;
    public Rect displayRect;
    public string menuSceneName = "MenuScene";

    private Player[] allPlayers;
    private NetworkHandler netHandler;
    private bool hasTriggered = false;
    private double timeToEnd = 0;
    private Game.Events trigger = Game.Events.LevelLoaded;

    void Awake()
    {
        Game.EventDispatcher.listenForEvent(trigger, this);
    }

    /// <summary>
    /// Whatever event arrives, this runs init again and restarts the 3 second countdown.
    /// </summary>
    public void onEvent(Game.Events eventType)
    {
        init();
        hasTriggered = true;
        timeToEnd = 3.0;
    }

    public void checkVictory()
    {
        if (playersRemaining() < 2) {
            victory();
        }
    }

    internal void init()
    {
        allPlayers = FindObjectsOfType(typeof(Player)) as Player[];
        netHandler = FindObjectOfType(typeof(NetworkHandler)) as NetworkHandler;

        // Control points set in the inspector are kept. Only an empty list is filled from the
        // scene.
        if (controlPoints == null || controlPoints.Length == 0) {
            controlPoints = FindObjectsOfType(typeof(Node)) as Node[];
        }
    }

    internal void Update()
    {
        if(!hasTriggered) {
            return;
        }

        // The countdown runs only while exactly one player is left. It is not reset while more
        // players remain, so time already counted carries over.
        if (playersRemaining() == 1) {
            timeToEnd -= Time.deltaTime;
            if (timeToEnd <= 0) {
                victory();
                timeToEnd = 3.0;
            }
        }
    }

    private int playersRemaining()
    {
        int remaining = 0;
        foreach(Player player in allPlayers) {
            if(!player.isDefeated()) {
                remaining++;
            }
        }
        return remaining;
    }

    private Player getUndefeatedPlayer()
    {
        foreach(Player player in allPlayers) {
            if(!player.isDefeated()) {
                return player;
            }
        }
        throw new Exception("All players defeated???");
    }

    private void victory()
    {
        // Disabling and deactivating first stops Update from triggering victory a second time.
        enabled = false;
        gameObject.SetActive(false);

        Player localPlayer = Player.findLocalPlayer();

        gameOverData.gameObject.SetActive(true);
        // The local player won exactly when not defeated. If no players are left, checkVictory
        // still reaches this point, and it is reported as a loss.
        gameOverData.localPlayerWon = !localPlayer.isDefeated();

        if(localPlayer.isDefeated()) {
            AdvantageForAIPlayer.playerLost();
        }
        else {
            AdvantageForAIPlayer.playerWon();
        }

        Game.EventDispatcher.dispatch(Game.Events.LevelWon);

        if(netHandler != null) {
            netHandler.Disconnect();
        }
        PhotonNetwork.LoadLevel(menuSceneName);
    }
}
