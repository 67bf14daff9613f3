/*
 * Shows one hint label after a game event. Awake subscribes only when the platform setting matches
 * the device, and onEvent unsubscribes and starts the timing. Update first spends the delay, then
 * the display time, and OnGUI draws the text only between the two.
 */
using UnityEngine;
using Game;

public class Tutorial : MonoBehaviour, EventObserver {

	private const int DEFAULT_WIDTH = 960;
	private const int DEFAULT_HEIGHT = 600;

	public string text;
	public float delaySeconds;
	public float durationSeconds;
	public int x;
	public int y;
	public GUIStyle style;
	public bool forceCentre;
	public Platform platform;

	private bool hasTriggered = false;


	public Events trigger = Events.LevelStarted;

	public void onEvent(Events eventType) {
		EventDispatcher.remove(trigger, this);
		hasTriggered = true;
	}

	void Awake() {

		//Only listen for the event if it is for the correct platform
		if (platform == Platform.Any || 
            (platform == Platform.Handheld && (SystemInfo.deviceType == DeviceType.Handheld)) ||
			(platform == Platform.Desktop && SystemInfo.deviceType == DeviceType.Desktop)){

			EventDispatcher.listenForEvent(trigger, this);
		}


		// For example, an 800x600 screen meets the width test below (560 <= 600) and gets one
		// twenty-fifth of the height instead of one twentieth.
		style.fontSize = Screen.height / 20;

		if (Screen.width * 0.7 <= Screen.height) {
			style.fontSize = Screen.height / 25;
		}
	}
	void Update() {
		if(hasTriggered) {
			if (delaySeconds > 0) {
				delaySeconds -= deltaTime();
			} else if (durationSeconds > 0) {
				durationSeconds -= deltaTime();
			}
		}
	}

	void OnGUI() {
		if (hasTriggered && delaySeconds <= 0 && durationSeconds > 0) {
			GUI.depth = 0;

			// Positions are given for a 960x600 layout and scaled, so x=480 on a 1920-wide screen
			// becomes 960.
			int xAdjusted = x * Screen.width / DEFAULT_WIDTH;
			int yAdjusted = y *  Screen.height / DEFAULT_HEIGHT;
			int width = Screen.width / 3;
			if (text.Length > 40) {
				width = (Screen.width * 5) / 6;
			} else if (text.Length > 30) {
				width = (Screen.width * 3) / 4;
			} else if (text.Length > 22) {
				width = (Screen.width * 2) / 3;
			} else if (text.Length > 18) {
				width = Screen.width / 2;
			}
			if (forceCentre) {
				xAdjusted = Screen.width / 2 - width / 2;
			}


			//Make sure the text fits within the screen
			if (xAdjusted > Screen.width - width) {
				xAdjusted = Screen.width-width;
			}


			Rect position = new Rect(xAdjusted, yAdjusted, width, style.fontSize);
			GUI.Label (position, text, style);
		}
	}


	private float deltaTime() {
		// Hints triggered by the level load count unscaled frame time; the others use game time,
		// which stops during pause and follows the speed setting.
		if(trigger == Events.LevelLoaded) {
			return Time.deltaTime;
		}

		return GameTime.deltaTime;
	}
	
}
