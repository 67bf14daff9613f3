/*
 * Draws the bottom-right control block: a tinted background and the game-time slider above two
 * square buttons, replay and pause. On Awake it sizes the block from integer screen percentages
 * and hands the slider rectangle and colour to GameTime. It also configures the ReplayPanel on the
 * same object, which must exist. OnGUI then switches pause and the replay panel's visibility
 * together.
 */
using UnityEngine;

public class BottomBarGUI : MonoBehaviour {

	public Color color;
	public Texture background;
	
	/* Settings button */
	public int widthPct;
	public int heightPct;
	public int paddingPct;
	public GUIStyle replayButtonStyle, pauseButtonStyle, unpauseButtonStyle;
	
    private Rect settingsRect;
	private int settingsButtonSize, gameTimeSliderHeight, paddingPixels;

	private ReplayPanel replayPanel;

	void Awake() {
		initSize();
		initReplayPanel();
	}

	private void initSize() {
		settingsRect = new Rect();
		settingsRect.width = Screen.width * widthPct / 100;
		settingsRect.height= Screen.height * heightPct / 100;
		
		settingsRect.x = Screen.width - settingsRect.width;
		settingsRect.y = Screen.height - settingsRect.height;
		
		paddingPixels = Screen.height * paddingPct / 100;
		
		// Two square buttons plus one padding fill the width, so a width of 200 with padding 20
		// gives 90-pixel buttons; the slider takes the height left above them.
		settingsButtonSize = (int) (settingsRect.width - paddingPixels) / 2;
		gameTimeSliderHeight = (int) settingsRect.height - settingsButtonSize - paddingPixels;

		GameTime.color = color;
		GameTime.sliderPosition = new Rect( settingsRect.x, settingsRect.y, 
		                                  settingsRect.width, gameTimeSliderHeight);
	}

	private void initReplayPanel() {
		replayPanel = gameObject.GetComponent<ReplayPanel> ();

		replayPanel.moveUp((int)(settingsRect.height));
		replayPanel.setButtonSize(settingsButtonSize);
		replayPanel.setColor(color);
		replayPanel.init ();
	}

	void OnGUI() {
		GUI.color = color;
		GUI.DrawTexture(settingsRect, background);

		// Replay button
		Rect replayRect = new Rect (settingsRect.x,
		                              settingsRect.y + gameTimeSliderHeight + paddingPixels,
		                              settingsButtonSize,
		                              settingsButtonSize);
	
		// Replay toggles the panel: closing it unpauses, and opening it pauses and hides the
		// panel's menu button.
		if (GUI.Button(replayRect, string.Empty, replayButtonStyle)) {
			if (replayPanel.isShowing) {
				replayPanel.isShowing = false;
				GameTime.pause (false);
			} else {
				GameTime.pause(true);
				replayPanel.isShowing = true;
				replayPanel.showMenuButton = false;
			}
		}

		// Pause button
		Rect pauseRect = new Rect (settingsRect.x + settingsButtonSize + paddingPixels,
		                              settingsRect.y + gameTimeSliderHeight + paddingPixels,
		                              settingsButtonSize,
		                              settingsButtonSize);

		// Only one of the two buttons is drawn per frame, chosen by the pause state; pausing here
		// opens the replay panel with its menu button shown.
		if (!GameTime.isPaused() &&
		    GUI.Button (pauseRect, string.Empty, pauseButtonStyle)) {
			GameTime.pause (true);
			replayPanel.isShowing = true;
			replayPanel.showMenuButton = true;
		} else if (GameTime.isPaused() &&
		           GUI.Button (pauseRect, string.Empty, unpauseButtonStyle)) {
			GameTime.pause (false);
			replayPanel.isShowing = false;
		}

		// reset GUI
		GUI.color = Color.white;
	}
}
