/*
 * Shows the main menu as a full-screen background with Start, Instructions and Credits buttons
 * stacked from screen percentages. On startup it allows only landscape rotation, scales the button
 * font to screen height, stops music and loads the AI difficulty. The Start button retains the
 * level and loads its scene through the loading screen. The other two buttons enable their screen
 * and disable this component, so its OnGUI stops drawing.
 */
using UnityEngine;

public class MainMenuModern : MonoBehaviour
{
	public Texture backgroundImage;
	public int topSpacePercent = 30;
	public int marginPercent = 30;
	public int buttonHeightPercent = 10;
	public int buttonSpacingPercent = 5;
	/** Scale factor to be applied to deduce GUI font size (lineHeight) from screen height(in range 0<->1) */
	public float screenRelFontSize = 0.06f;

	public GUIStyle buttonStyle;

	public InstructionsScreen instructionsScreen;
	public CreditsScreen creditsScreen;
	public Level level;

	void Start(){
		Screen.autorotateToLandscapeLeft = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		
		// A 1080-pixel-high screen with 0.06 gives 64.8, which is cut to a font size of 64.
		buttonStyle.fontSize = (int)(Screen.height * screenRelFontSize);

		SoundSystem.SoundManager.StopAllSound (SoundSystem.TrackType.music);
        AdvantageForAIPlayer.initialize();
	}
	
	void OnGUI () {
		
		// Draw background into whole screen
		GUI.depth = 10;
		Rect screenRect = new Rect( 0, 0, Screen.width, Screen.height);
		GUI.DrawTexture(screenRect, backgroundImage, ScaleMode.StretchToFill, false );
		
		// Absolute dimensions and positions
		int spacing = buttonSpacingPercent * Screen.height / 100;
		int margin = marginPercent * Screen.width / 100;
		int currY = topSpacePercent * Screen.height / 100;
		int buttonHeight = buttonHeightPercent * Screen.height / 100;
		
		// Start
		Rect startRect = new Rect(margin, currY, Screen.width - margin*2, buttonHeight);
		if (GUI.Button(startRect, "Start", buttonStyle)) {
			startClicked();
		}
		
		// Each button sits one button height plus spacing below the one before it.
		currY = currY + buttonHeight + spacing;
		
		// Instructions
		Rect instructionsRect = new Rect(margin, currY, Screen.width - margin*2, buttonHeight);		
		if (GUI.Button(instructionsRect, "Instructions", buttonStyle)) {
			instructionsClicked();
		}
		
		currY = currY + buttonHeight + spacing;
		
		// Credits
		Rect creditsRect = new Rect(margin, currY, Screen.width - margin*2, buttonHeight);
		if (GUI.Button(creditsRect, "Credits", buttonStyle)) {
			creditsClicked();
		}
	}
	
	private void startClicked() {
		SoundSystem.SoundManager.InitSound (SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
		
		level.retain ();
		StartCoroutine (LoadingScreen.loadingScreen.LoadingScreenLevelStart (level.sceneName));
	}
	
	private void instructionsClicked() {
		SoundSystem.SoundManager.InitSound (SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
		
		// activate instructions and deactivate this script.
		instructionsScreen.enabled = true;
		enabled = false;
	}
	
	private void creditsClicked() {
		SoundSystem.SoundManager.InitSound (SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
		
		// activate creditsScreen and deactivate this script.
		creditsScreen.enabled = true;
		enabled = false;
	}
}
