/*
 * Keeps one game clock in static state: a speed multiplier scales Unity's frame time, a pause flag
 * turns it to zero, and each frame Update adds the scaled time to the elapsed total, while the
 * on-screen slider lets the player set the speed.
 */
using UnityEngine;

public class GameTime : MonoBehaviour {

	private const float MAX_SPEED = 2;
	private const float MIN_SPEED = 0.5f;

	public float maxSpeed = 2;
	public float minSpeed = 0.5f;
	public float defaultSpeed = 1;



	private static float speed = 1;
	
	public static void setSpeed(float newSpeed) {
		speed = newSpeed;
	}
	
	public static float getSpeed() {
        if (_isPaused)
        {
            return 0;
        }
		return speed;
	}
	
	public static void faster() {
		// Doubling 1 gives 2, which then fails the check, and slower halves 1 to 0.5 in the same
		// way.
		if(speed < MAX_SPEED) {
			speed *= 2;
		}
	}
	
	public static void slower() {
		if(speed > MIN_SPEED) {
			speed /= 2;
		}
	}

	public static float deltaTime {
		get {
			return _isPaused ? 0 : Time.deltaTime * speed;
		}
	}

	public static float timeElapsed {
		get{
			return _timeElapsed;
		}
	}
	
	public static Rect sliderPosition;
	public static Color color;
	public GUIStyle sliderStyle;
	public GUIStyle sliderButtonStyle;



	private static bool _isPaused;


	public static void pause(bool enable) {
		_isPaused = enable;
		Time.timeScale = (enable) ? 0 : 1;
	}

	public static bool isPaused() {
		return _isPaused;
	}

	
	private static float _timeElapsed;
	
	
	void Start() {
		GameTime.speed = defaultSpeed;
	}

	void Update() {
		_timeElapsed += GameTime.deltaTime;
	}
	
	
	void OnGUI () {
		GUI.depth = 0;
		GUI.color = color;
		// The slider value is written back into the shared speed on every GUI pass, held between
		// minSpeed and maxSpeed.
		speed = GUI.HorizontalSlider(sliderPosition, speed, minSpeed, maxSpeed, sliderStyle, sliderButtonStyle);
		GUI.color = Color.white;
	}
	
}
