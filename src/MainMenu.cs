/*
 * Draws the main menu with Unity's immediate-mode GUI and starts whichever mode the player picks.
 * Start locks the screen to landscape, sizes the button font from the screen height, finds the
 * RandomLevels and NetworkHandler objects in the scene and restarts the menu music. OnGUI runs on
 * every GUI event and stacks buttons down the screen, choosing which to show from the "HasPlayed"
 * and "savedLevel" player preferences and the campaign state. Each click handler plays a press
 * sound. Handlers that open another screen enable that screen's component and disable this one, so
 * only one of them draws at a time.
 */
using UnityEngine;
using Game;

public class MainMenu : MonoBehaviour {
	public Texture backgroundImage;
	public GUIStyle buttonStyle;

	public int topSpacePercent = 30;
	public int marginPercent = 30;
	public int buttonHeightPercent = 10;
	public int buttonSpacingPercent =  5;
	public float screenRelFontSize =  0.06f;

	public InstructionsScreen instructionsScreen;
	public CreditsScreen creditsScreen;
	public LevelSelectionScreen levelSelectionScreen;
	public EndOfTutorialScreen endOfTutorialScreen;

	public Campaign defaultCampaign;
	private RandomLevels randomLevels;
	private NetworkHandler netHandler;

	void Start () {
		Screen.autorotateToLandscapeLeft  = true;
		Screen.autorotateToLandscapeRight = true;
		Screen.autorotateToPortrait = false;
		Screen.autorotateToPortraitUpsideDown = false;
		// Font size follows screen height: at 1080 pixels tall and the default 0.06 it is 64 (64.8
		// truncated).
		buttonStyle.fontSize = (int)(Screen.height * screenRelFontSize);
		// Either lookup may give null; Quick Game is hidden without randomLevels, and
		// SetSinglePlayerMode skips a missing netHandler.
		randomLevels = FindObjectOfType(typeof(RandomLevels)) as RandomLevels;
		netHandler = FindObjectOfType(typeof(NetworkHandler)) as NetworkHandler;
		SoundSystem.SoundManager.StopAllSound(SoundSystem.TrackType.music);
		SoundSystem.SoundManager.InitSound(SoundSystem.TrackName.mainMenuMusicSound, SoundSystem.TrackType.music, true, 1.0f);
		AdvantageForAIPlayer.initialize();

	}

	void OnGUI() {
		// In Unity a lower depth draws on top, so 10 keeps the menu behind GUI drawn with smaller
		// depths.
		GUI.depth = 10;

		Rect r;

		// menu background:
		r = new Rect(0, 0, Screen.width, Screen.height);
		GUI.DrawTexture(r, backgroundImage, ScaleMode.ScaleAndCrop, false);

		// Percentages become pixels with integer math; on 1920x1080 the defaults give spacing 54,
		// margin 576, a first row at 324 and buttons 108 high.
		int buttonSpacing = buttonSpacingPercent * Screen.height / 100;
		int margin = marginPercent * Screen.width / 100;
		int y = topSpacePercent * Screen.height / 100;
		int buttonHeight = buttonHeightPercent * Screen.height / 100;
		
		// New Game shows for a player who has not played yet, or whose default campaign has not
		// started.
		if (PlayerPrefs.GetInt ("HasPlayed") != 1 || !defaultCampaign.isStarted()) {
			// new game:
			r = new Rect(margin, y, Screen.width - margin * 2, buttonHeight);
			if (GUI.Button(r, "New Game", buttonStyle))
				startClicked();
		} else {
			// Without New Game, y steps back one row, so the next button (which adds a row before
			// drawing) lands on the first row.
			y -= buttonHeight + buttonSpacing;
		}

		if (PlayerPrefs.GetInt ("HasPlayed") == 1) {
			// continue:
			if (canContinueCampaign(Campaign.getCurrent()) || canContinueCampaign(defaultCampaign)) {
				// Every button after New Game moves y down one row before it draws, so hidden
				// buttons leave no gap.
				y += buttonHeight + buttonSpacing;
				r = new Rect(margin, y, Screen.width - margin * 2, buttonHeight);
				// Continue shows when either the current or the default campaign is started and
				// unfinished, the same choice continueClicked makes.
				if (GUI.Button(r, "Continue", buttonStyle))
					continueClicked();
			}
			
			// levels:
		    if(levelSelectionScreen && defaultCampaign.isStarted()) {
				// Levels needs an assigned LevelSelectionScreen and a started default campaign.
				y += buttonHeight + buttonSpacing;
				r = new Rect(margin, y, Screen.width - margin * 2, buttonHeight);
				if (GUI.Button(r, "Levels", buttonStyle))
					levelSelectionClicked();
			}

			// quick game:
			if(PlayerPrefs.GetInt("savedLevel") > 2 || Application.isEditor) {
				// Quick Game also needs a saved level above 2 (or the editor) and a RandomLevels
				// object found in Start.
				if (randomLevels != null) {
					y += buttonHeight + buttonSpacing;
					r = new Rect(margin, y, Screen.width - margin * 2, buttonHeight);
					if (GUI.Button(r, "Quick Game", buttonStyle))
						quickGameClicked();
				}
			}
		}

		// instructions:
		y += buttonHeight + buttonSpacing;
		r = new Rect(margin, y, Screen.width - margin * 2, buttonHeight);
		if (GUI.Button(r, "Instructions", buttonStyle))
			instructionsClicked();
		
		// credits:
		y += buttonHeight + buttonSpacing;
		r = new Rect(margin, y, Screen.width - margin * 2, buttonHeight);
		if (GUI.Button(r, "Credits", buttonStyle))
			creditsClicked();
		
	}
	
	private void startClicked() {
		SoundSystem.SoundManager.InitSound (SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
		// The default campaign is reset and then begun at 0, whatever state it was in.
		PlayerPrefs.SetInt ("HasPlayed", 1);
		SetSinglePlayerMode();
		defaultCampaign.reset();
		defaultCampaign.beginGame(0);
	}

	internal void continueClicked() {
		SoundSystem.SoundManager.InitSound (SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
		PlayerPrefs.SetInt ("HasPlayed", 1);
		SetSinglePlayerMode();
		Campaign continueCampaign = Campaign.getCurrent();
		// With no current campaign, or a finished one, the default campaign goes on.
		if (continueCampaign == null || continueCampaign.isFinished())
			continueCampaign = defaultCampaign;
		// The end-of-tutorial screen comes up only when the default campaign is chosen and is
		// already finished. For example, no current campaign plus a finished default campaign
		// leads there instead of to beginGame.
		if (continueCampaign == defaultCampaign && defaultCampaign.isFinished())
			showEndOfTutorialScreen();
		else
			continueCampaign.beginGame();
	}

	private void quickGameClicked() {
		PlayerPrefs.SetInt ("HasPlayed", 1);
		SoundSystem.SoundManager.InitSound (SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
		SetSinglePlayerMode();
		randomLevels.beginGame();
	}
	
	private void levelSelectionClicked() {
		PlayerPrefs.SetInt ("HasPlayed", 1);
		SoundSystem.SoundManager.InitSound (SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
		SetSinglePlayerMode();
		// The next screen is enabled and this menu disabled, which stops this OnGUI until
		// something enables the menu again.
		levelSelectionScreen.enabled = true;
		this.enabled = false;
	}
	
    private void multiplayerClicked() {
		PlayerPrefs.SetInt ("HasPlayed", 1);
		SoundSystem.SoundManager.InitSound (SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
		netHandler.MultiPlayerMode();
    }

	private void SetSinglePlayerMode() {
		// netHandler is null when Start found no NetworkHandler; then the mode is left as it is.
		if (netHandler != null)
			netHandler.SinglePlayerMode();
	}

	private void instructionsClicked() {
		SoundSystem.SoundManager.InitSound (SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
		instructionsScreen.enabled = true;
		this.enabled = false;
	}
	
	private void creditsClicked() {
		SoundSystem.SoundManager.InitSound (SoundSystem.TrackName.menuButtonPressSound, SoundSystem.TrackType.effects);
		creditsScreen.enabled = true;
		this.enabled = false;
	}

	private void showEndOfTutorialScreen() {
		endOfTutorialScreen.enabled = true;
		this.enabled = false;
	}

	/// <summary>
	/// True only for a non-null campaign that has started and not finished.
	/// </summary>
	private bool canContinueCampaign(Campaign campaign) {
		return campaign != null && campaign.isStarted() && !campaign.isFinished();
	}
}
