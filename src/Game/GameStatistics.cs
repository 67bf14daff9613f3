using System.Collections.Generic;
using Game;
using UnityEngine;

namespace Game {

	//Used for collecting game statistics after a game has been won
	public class GameStatistics : MonoBehaviour, EventObserver {

		private const int SAMPLE_TIME = 10; //Time in seconds between taking each sample of the game state

		private const Events triggerStart = Events.LevelStarted;
		private const Events triggerLoaded = Events.LevelLoaded;
		private const Events triggerWon = Events.LevelWon;


		private static GameStatistics instance;

		private Player localPlayer;
		private double startTime = -1; //Seconds elapsed when the game started

		private Dictionary<Player, int> unitsLost;

		private List<int> controlPercent; //The percentage that the local player controls
		private double timeToNextSample;
		private bool hasTriggered = false;


		/// <summary>
		/// Counts units lost per player; needs init to have set instance first, so calls before
		/// LevelLoaded fail.
		/// </summary>
		public static void unitLost(Player player) {
			if(!instance.unitsLost.ContainsKey(player)) {
				instance.unitsLost.Add(player, 0);
			}
			instance.unitsLost[player]++;
		}


		void Awake() {

			EventDispatcher.listenForEvent(triggerStart, this);
			EventDispatcher.listenForEvent(triggerLoaded, this);
			EventDispatcher.listenForEvent(triggerWon, this);
		}

		// A match left before it was won leaves no listener behind.
		void OnDestroy() {
			EventDispatcher.remove(triggerStart, this);
			EventDispatcher.remove(triggerLoaded, this);
			EventDispatcher.remove(triggerWon, this);
		}

		public void onEvent (Game.Events eventType)
		{

			//---- Startup
			if(eventType == triggerLoaded) {
				init ();
				hasTriggered = true;

				EventDispatcher.remove(triggerLoaded, this);
			}


			//----- FIRST event triggered was the start of the game
			if(eventType == triggerStart) {
				// Records the start in game time, which scales with game speed and stops while
				// paused.
				startTime = GameTime.timeElapsed;
				EventDispatcher.remove(triggerStart, this);
			}

			//------- FINAL event triggered was the game was won
			if(eventType == triggerWon) {
				// Takes one last sample so the final control percentage is always included.
				sampleGameState ();
				saveData ();
				EventDispatcher.remove(triggerWon, this);
			}
		}


		void init() {
			instance = this;

			unitsLost = new Dictionary<Player, int> ();
			controlPercent = new List<int> ();
			localPlayer = Player.findLocalPlayer ();
		}


		void Update() {
			// Sampling waits until both the level has loaded and the game has started.
			if (startTime < 0 | !hasTriggered) {
				return;
			}

			// The first sample happens on the first update, since timeToNextSample starts at 0;
			// adding SAMPLE_TIME rather than resetting keeps the interval from drifting.
			timeToNextSample -= GameTime.deltaTime;
			if(timeToNextSample <= 0) {
				timeToNextSample += SAMPLE_TIME;
				sampleGameState ();
			}
		}


		void sampleGameState() {

			//Calculate the percentage of the map that the player controls.
			int controlledPercent = PolygonProductionBoost.getControlPercent (localPlayer);
			controlPercent.Add (controlledPercent);

		}


		//After the game has been won, save the information so that it can be used after a smooth transition back into the main menu
		void saveData() {
			// Expects a GameOverData object in the scene; it outlives the scene change and passes
			// these values on.
			GameOverData stats = FindObjectOfType(typeof(GameOverData)) as GameOverData;
			stats.timePlayed = GameTime.timeElapsed - startTime;
			stats.controlPercent = controlPercent.ToArray ();

			//Players units lost and units destroyed
			foreach(Player player in unitsLost.Keys) {
				if (player == localPlayer) {
					stats.unitsLost = unitsLost [player];
				}
				else {
					stats.unitsDestroyed = unitsLost [player];
				}
			}

			//Player colours
			stats.localPlayerColor = localPlayer.color;
			stats.opponentColor = Player.findOtherPlayer ().color;

		}

	}
}
