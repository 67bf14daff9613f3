/*
 * Holds the level in a paused setup phase until the start button is pressed. Start pauses GameTime
 * and raises a static flag that other code reads through isInSetupMode. Leaving setup plays a
 * sound, unpauses, clears the flag and dispatches LevelStarted.
 */
using UnityEngine;

public class GameSetupMode : MonoBehaviour 
{
    public GUIStyle buttonStyle;
    public int startButtonWidth;
    public int startButtonY = 40;
    private Rect buttonRect;
    private static bool _isInSetupMode = false;
	
    public static bool isInSetupMode ()
    { return _isInSetupMode; }

    internal void Start ()
    {
        int startButtonWidthP = (Screen.width * startButtonWidth) / 100;
        int startButtonYP = (Screen.height * startButtonY) / 100;
        // Square button whose side is startButtonWidth percent of screen width, centered
        // horizontally at startButtonY percent of screen height.
        buttonRect = new Rect(Screen.width / 2 - startButtonWidthP / 2,
                            startButtonYP - startButtonWidthP / 2, 
                            startButtonWidthP, startButtonWidthP);

        GameTime.pause(true);
        _isInSetupMode = true;
    }

    internal void OnGUI()
    {
        GUI.depth = 1;
        if (_isInSetupMode)
        {
            // Setup also ends if something else unpauses GameTime, so LevelStarted is still
            // dispatched once before the flag clears.
            if (GUI.Button(buttonRect, string.Empty, buttonStyle) || ! GameTime.isPaused())
                startButtonClicked ();
        }
    }

    private void startButtonClicked ()
    {
        SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
        GameTime.pause(false);
        _isInSetupMode = false;
        Game.EventDispatcher.dispatch(Game.Events.LevelStarted);
    }
}
